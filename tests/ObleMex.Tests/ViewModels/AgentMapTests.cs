/*
 * Covers the agent monitoring map and its assignment popups: searching and polling agents, finding
 * an agent's orders, dropping one or several orders on an agent, cancelling an assignment, and
 * answering confirmations. A popup is simulated by replacing CoreServices.Navigation.Modal with a
 * callback. The callback resolves the popup's view model, passes it the parameters, presses its
 * buttons and closes it. Popups answer through WeakReferenceMessenger.Default on a string token. A
 * listening test registers a recipient and unregisters it before asserting. A test opens at most
 * one map and keeps it in _map, so Dispose can close it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Messaging;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.ItemTemplate;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Agent monitoring map. Mono's WindowsBase has no Dispatcher.Invoke(Action), which
    /// the map's refreshes of an agent's orders and of its agent list call: an agent's orders are found through its
    /// service, and the tests assert what the map does before those refreshes.
    /// </summary>
    public class AgentMapTests : IDisposable
    {
        /// <summary>
        /// Agent 9 belongs to partner 2 and is flagged as another partner's agent. Agents 7 and 8
        /// belong to partner 1, and 8 is rejecting orders while on an order. The search test
        /// expects 8, then 7, then 9: own agents first, sorted by name, and the other partner's
        /// agent last.
        /// </summary>
        private const string MapAgents = "{\"success\":true,\"agents\":[" +
            "{\"agentId\":9,\"contact\":{\"name\":\"강감찬\"},\"partner\":{\"id\":2},\"otherPartnerAgent\":true,\"status\":\"ON_DUTY\",\"orderStatus\":\"OFF_ORDER\"}," +
            "{\"agentId\":7,\"contact\":{\"name\":\"홍길동\"},\"partner\":{\"id\":1},\"otherPartnerAgent\":false,\"status\":\"ON_DUTY\",\"orderStatus\":\"OFF_ORDER\"}," +
            "{\"agentId\":8,\"contact\":{\"name\":\"이순신\"},\"partner\":{\"id\":1},\"otherPartnerAgent\":false,\"status\":\"REJECTING_ORDERS\",\"orderStatus\":\"ON_ORDER\"}]}";

        /// <summary>
        /// Set by OpenedMap. xUnit creates a new instance for each test and disposes it afterwards,
        /// so this is null only when the test opened no map.
        /// </summary>
        private AgentMonitoringViewModel _map;

        /// <summary>
        /// The map closed as its window does: its polling goes with it.
        /// </summary>
        public void Dispose() => _map?.ClosedCommand.Execute(null);

        private AgentMonitoringViewModel OpenedMap()
        {
            _map = CoreServices.Get<AgentMonitoringViewModel>();
            _map.LoadedCommand.Execute(null);
            return _map;
        }

        /// <summary>
        /// The agent map of a partner manager with the partner's agents found, as after its map page
        /// reported itself loaded.
        /// </summary>
        private async Task<AgentMonitoringViewModel> AgentMap(HttpTest http)
        {
            // ForCallsTo limits this response to the agent list URL, so any other call gets the
            // responses the test queues itself.
            http.ForCallsTo("*/agents-with-order-count*").RespondWith(MapAgents);
            var vm = OpenedMap();
            vm.MapLoadedCommand.Execute(null);
            await Ui.Run(vm.ScriptHandler.Loaded);
            return vm;
        }

        /// <summary>
        /// The agent row an order is dropped on; the map's list stays empty, so the list refresh
        /// that follows a drop (which Mono can't run) returns at once.
        /// </summary>
        private static AgentWithOrderListItem Row(long id, string name, AgentStatus status) => new()
        {
            Agent = new AgentOrderCount { AgentId = id, Contact = new Contact { Name = name }, Partner = new Partner { Id = 1 }, Status = status }
        };

        [Fact]
        public async Task AgentSearchListsOwnAgentsFirstByNameAndPollsEvery10Seconds()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await AgentMap(http);
            // Picks the polling this map registered by matching the delegate's target to the view
            // model.
            var polling = CoreServices.Get<IPollingService>().Pollings.Single(p => p.PollingAction.Target == vm);
            vm.AgentName = "홍";

            await Ui.Run(() => vm.SearchAgentCommand.Execute(null));

            // The query must carry partner 1, the typed name, both order states and both duty
            // states as comma lists, and otherPartnerAgent false.
            http.ShouldHaveCalled("*/api/manager/v1/monitoring/agents-with-order-count").WithVerb(HttpMethod.Get)
                .WithQueryParam("partnerId", 1).WithQueryParam("agentName", "홍").WithQueryParam("agentOrderStatuses", "ON_ORDER,OFF_ORDER")
                .WithQueryParam("statuses", "ON_DUTY,REJECTING_ORDERS").WithQueryParam("otherPartnerAgent", false);
            // Read through the default collection view, where the agents are expected in sorted
            // order.
            Assert.Equal(new[] { "이순신", "홍길동", "강감찬" },
                         CollectionViewSource.GetDefaultView(vm.AgentList).Cast<AgentWithOrderListItem>().Select(a => a.Agent.Contact.Name));
            Assert.True(polling.IsPolling);
            Assert.Equal(TimeSpan.FromSeconds(10), polling.Interval);
        }

        [Fact]
        public async Task PollingRefreshAsksForTheManagersOwnPartner()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await AgentMap(http);
            var polling = CoreServices.Get<IPollingService>().Pollings.Single(p => p.PollingAction.Target == vm);

            // The list update fails here (no dispatcher under test); polling must resume anyway.
            var run = Ui.Run(polling.PollingAction);
            // Polling is expected to resume after the action even though its list update fails.
            // Until returns once IsPolling is true again.
            await Ui.Until(() => polling.IsPolling);
            Assert.True(polling.IsPolling);
            polling.Stop();
            await run;

            // Two calls, both for partner 1: one from setting up the map and one from the polling
            // action.
            http.ShouldHaveCalled("*/agents-with-order-count").WithQueryParam("partnerId", 1).Times(2);
        }

        [Fact]
        public async Task AgentsCurrentOrdersAreFoundByAgentAndActiveStatuses()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"orders\":[{\"id\":701,\"status\":\"PICKED_UP\"}]}");
            // ASSIGNED and PICKED_UP with a size of int.MaxValue ask for all of the agent's active
            // orders in a single page.
            var filter = new OrderFilter { AgentId = 7, Statuses = new List<OrderStatus> { OrderStatus.ASSIGNED, OrderStatus.PICKED_UP }, Page = 0, Size = int.MaxValue };

            var res = await CoreServices.Get<IOrderService>().FindOrdersAsync(filter);

            // The agent id is sent wrapped as {"value":7}, the statuses as a plain array, and the
            // size as its full integer value.
            http.ShouldHaveCalled("*/api/manager/v2/orders/find").WithVerb(HttpMethod.Post).WithRequestBody("*\"agentId\":{\"value\":7}*")
                .WithRequestBody("*\"statuses\":[\"ASSIGNED\",\"PICKED_UP\"]*").WithRequestBody($"*\"size\":{int.MaxValue}*");
            Assert.Equal(701, res.Data.Items.Single().Id);
        }

        [Fact]
        public async Task DroppingOneOrderOnAnAgentAssignsItAndTellsTheOrderTabs()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = OpenedMap();
            // The status check answers SUBMITTED, so the order is still assignable. Every other
            // call, assign-agent included, gets a bare success.
            http.ForCallsTo("*/get-order-status-for-assign").RespondWith("{\"success\":true,\"orderStatus\":\"SUBMITTED\"}");
            http.RespondWith("{\"success\":true}");
            // Stands in for the assignment confirmation popup: it is told which map type called
            // it, then it assigns and closes.
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                var popup = CoreServices.Get<AgentAssignmentConfirmationViewModel>();
                popup.SetCallViewModelType(typeof(AssignmentMapViewModelBase));
                popup.SetParameters(parameters);
                popup.AssignCommand.Execute(null);
                popup.ClosingCommand.Execute(new CancelEventArgs());
            };
            var changed = new List<long?>();
            // Collects the ids sent on the "MonitoringViewModel" token. The list is the recipient;
            // the messenger holds it weakly, so the local variable keeps it alive.
            WeakReferenceMessenger.Default.Register<IdMessage, string>(changed, "MonitoringViewModel", (r, m) => changed.Add(m.Id));
            var order = new Order { Id = 211, Status = OrderStatus.SUBMITTED, MonitoringPartnerId = 1 };
            var agent = Row(7, "홍길동", AgentStatus.ON_DUTY);

            await Ui.Run(() => vm.AssignAgentCommand.Execute(new MultiOrdersAssignmentInfo(order, agent)));

            // Unregistered before asserting, because the messenger is shared by the whole process
            // and later tests would otherwise add to this list.
            WeakReferenceMessenger.Default.UnregisterAll(changed);
            http.ShouldHaveCalled("*/api/manager/v1/orders/assign-agent").WithVerb(HttpMethod.Post).WithRequestBody("*\"agentId\":7*\"orderId\":211*");
            // Exactly one notice is expected, for order 211, and the dropped row must become the
            // selected agent.
            Assert.Equal(new long?[] { 211 }, changed);
            Assert.Same(agent, vm.SelectedAgent);
        }

        [Fact]
        public async Task SeveralOrdersDroppedOnAnAgentOpenTheMultiAssignment()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = OpenedMap();
            var orders = new List<Order> { new Order { Id = 221, Status = OrderStatus.SUBMITTED }, new Order { Id = 222, Status = OrderStatus.SUBMITTED } };
            var agent = Row(7, "홍길동", AgentStatus.ON_DUTY);

            // Precondition: two SUBMITTED orders are assignable to an on-duty agent. The converter
            // then wraps them for the command.
            Assert.True(OrderAssignmentHelper.IsAssignableOrderWithAgent(orders, agent));
            await Ui.Run(() => vm.AssignAgentCommand.Execute(OrderAssignmentHelper.AssignmentInfoConveter(orders, agent)));

            // More than one order opens the multi-assignment page instead of assigning directly,
            // with the orders as its first parameter.
            var (type, parameters) = CoreServices.Navigation.Opened.Single();
            Assert.Equal(ViewModelType.MultiOrdersAssignment, type);
            Assert.Equal(new long?[] { 221, 222 }, ((IEnumerable<Order>)parameters[0]).Select(o => o.Id));
        }

        [Fact]
        public async Task OrderDroppedOnAgentRejectingOrdersIsRefused()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = OpenedMap();

            await Ui.Run(() => vm.AssignAgentCommand.Execute(new MultiOrdersAssignmentInfo(new Order { Id = 212, Status = OrderStatus.SUBMITTED },
                                                                                           Row(8, "이순신", AgentStatus.REJECTING_ORDERS))));

            // Refused before the status check, with the agent's name in the alert.
            Assert.Equal(string.Format(Resources.msg_current_agent_status_rejecting_orders, "이순신"), CoreServices.Alerts.LastMessage);
            http.ShouldNotHaveCalled("*/get-order-status-for-assign");
        }

        [Fact]
        public async Task AssignedOrderIsReassignedOnlyAfterConfirmation()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = OpenedMap();
            // Answers the unassignment prompt with false on the token the map listens on, so the
            // reassignment is declined.
            CoreServices.Navigation.Modal = (type, parameters) =>
                WeakReferenceMessenger.Default.Send(new ConfirmMessage(false), nameof(AgentMonitoringViewModel));
            // Already ASSIGNED to agent 9, so dropping it on agent 7 is a reassignment and needs
            // confirmation first.
            var order = new Order { Id = 213, Status = OrderStatus.ASSIGNED, Agent = new AssignedAgent { Id = 9 } };

            await Ui.Run(() => vm.AssignAgentCommand.Execute(new MultiOrdersAssignmentInfo(order, Row(7, "홍길동", AgentStatus.ON_DUTY))));

            var (type, parameters) = CoreServices.Navigation.Opened.Single();
            Assert.Equal(ViewModelType.AgentUnassignmentConfirmation, type);
            // The parameters are the order, the new agent's name and true. With the answer false,
            // neither the status check nor assign-agent may be called.
            Assert.Equal(new object[] { order, "홍길동", true }, parameters);
            http.ShouldNotHaveCalled("*/orders/get-order-status-for-assign");
            http.ShouldNotHaveCalled("*/orders/assign-agent");
        }

        [Fact]
        public async Task CancellingAssignmentPostsSubmittedAfterConfirmationAndShowsRefusal()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = OpenedMap();
            // Every call gets this 400 error body. The alert is expected as displayMessage
            // followed by errorCode in parentheses.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"INVALID_ORDER_STATUS\",\"displayMessage\":\"취소할 수 없는 상태\"}}", 400);
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                var popup = CoreServices.Get<AgentUnassignmentConfirmationViewModel>();
                popup.SetCallViewModelType(typeof(AgentMonitoringViewModel));
                popup.SetParameters(parameters);
                popup.ConfirmCommand.Execute(true);
                popup.ClosingCommand.Execute(new CancelEventArgs());
            };
            vm.SelectedAgentOrder = new Order { Id = 221, Status = OrderStatus.ASSIGNED, MonitoringPartnerId = 1, Agent = new AssignedAgent { Id = 7, PartnerId = 1 } };

            await Ui.Run(() => vm.CancelAssignmentOrderCommand.Execute(vm.SelectedAgentOrder));

            // Cancelling passes a null agent name and false, unlike the reassignment prompt.
            Assert.Equal(new object[] { vm.SelectedAgentOrder, null, false }, CoreServices.Navigation.Opened.Single().Parameters);
            http.ShouldHaveCalled("*/api/manager/v1/orders/change-status").WithVerb(HttpMethod.Post)
                .WithRequestJson(new { orderId = 221, orderStatus = "SUBMITTED" });
            Assert.Equal("취소할 수 없는 상태 (INVALID_ORDER_STATUS)", CoreServices.Alerts.LastMessage);
            // IsLoading must be cleared even though the request failed.
            Assert.False(vm.IsLoading);
        }

        /// <summary>
        /// Builds the multi-assignment page for SUBMITTED orders with the given ids, all dropped on
        /// agent 7. Its LoadedCommand starts the assignments.
        /// </summary>
        private static MultiOrdersAssignmentViewModel MultiOrdersAssignment(params long[] orderIds)
        {
            var vm = CoreServices.Get<MultiOrdersAssignmentViewModel>();
            vm.SetParameters(orderIds.Select(id => new Order { Id = id, Status = OrderStatus.SUBMITTED }).ToList(),
                             new AgentOrderCount { AgentId = 7, Contact = new Contact { Name = "홍길동" } });
            return vm;
        }

        [Fact]
        public async Task DroppedOrdersAreAssignedOneAfterAnother()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/get-order-status-for-assign").RespondWith("{\"success\":true,\"orderStatus\":\"SUBMITTED\"}");
            http.RespondWith("{\"success\":true}");
            var vm = MultiOrdersAssignment(501, 502);

            // Expected to work through the orders in turn: a status check with agent and order id,
            // then assign-agent, for each one.
            await Ui.Run(() => vm.LoadedCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/orders/get-order-status-for-assign").WithRequestJson(new { agentId = 7, orderId = 501 });
            http.ShouldHaveCalled("*/api/manager/v1/orders/assign-agent").WithVerb(HttpMethod.Post).WithRequestBody("*\"agentId\":7*").Times(2);
            http.ShouldHaveCalled("*/orders/assign-agent").WithRequestBody("*\"orderId\":502*");
            Assert.True(vm.IsCompleted);
            Assert.Equal(2, vm.CompletedCount);
        }

        [Fact]
        public async Task OrderNeedingConfirmationWaitsForTheDispatchersAnswer()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // requestAgentHasPending makes each order wait for the dispatcher's answer before it
            // is assigned.
            http.ForCallsTo("*/get-order-status-for-assign").RespondWith("{\"success\":true,\"orderStatus\":\"SUBMITTED\",\"requestAgentHasPending\":true}");
            http.RespondWith("{\"success\":true}");
            var vm = MultiOrdersAssignment(511, 512);
            string question = null;

            await Ui.Run(() =>
            {
                vm.LoadedCommand.Execute(null);
                // Blocks for up to five seconds until the first order is waiting. Its
                // ResultMessage holds the question.
                SpinWait.SpinUntil(() => vm.CurrentOrder?.IsConfirmationRequired == true, 5000);
                question = vm.CurrentOrder.ResultMessage;
                // Declining the first order moves on to 512, which also waits and is then
                // confirmed.
                vm.CancelOrderAssignmentCommand.Execute(vm.CurrentOrder);
                SpinWait.SpinUntil(() => vm.CurrentOrder?.Order.Id == 512 && vm.CurrentOrder.IsConfirmationRequired, 5000);
                vm.AssignOrderCommand.Execute(vm.CurrentOrder);
            });

            Assert.Contains(Resources.alert_assign_pending, question);
            http.ShouldHaveCalled("*/orders/assign-agent").WithRequestBody("*\"orderId\":512*");
            // Only the confirmed order is assigned. The declined one ends as Cancel and is not
            // counted as completed.
            http.ShouldHaveCalled("*/orders/assign-agent").Times(1);
            Assert.Equal(new[] { AssigningOrderStatus.Cancel, AssigningOrderStatus.Success }, vm.Orders.Select(o => o.Status).ToArray());
            Assert.Equal(1, vm.CompletedCount);
        }

        [Fact]
        public void UnassignmentConfirmationShowsPartnerChargeAndAnswersTheMap()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<AgentUnassignmentConfirmationViewModel>();
            vm.SetCallViewModelType(typeof(AgentMonitoringViewModel));
            // ForceAssignExtraChargeAmount 3000.9 is expected to show as 3000, dropping the
            // fraction. A null agent name and false make this a plain unassignment.
            vm.SetParameters(new Order { Id = 601, MonitoringPartnerId = 1, ForceAssignExtraChargeAmount = 3000.9, Agent = new AssignedAgent { Name = "홍길동" } },
                             null, false);
            bool? answer = null;
            var map = new object();
            WeakReferenceMessenger.Default.Register<ConfirmMessage, string>(map, nameof(AgentMonitoringViewModel), (r, m) => answer = m.IsConfirmed);

            // Confirming and then closing must send ConfirmMessage true on the map's token and
            // remove the popup once.
            vm.ConfirmCommand.Execute(true);
            vm.ClosingCommand.Execute(new CancelEventArgs());

            WeakReferenceMessenger.Default.UnregisterAll(map);
            Assert.True(answer);
            Assert.Equal(1, CoreServices.Navigation.Removed);
            Assert.Equal("홍길동", vm.AssignedAgentName);
            Assert.True(vm.ExtraChargedByUser);
            Assert.Equal(3000, vm.ExtraChargeAmount);
            Assert.False(vm.IsReassignment);
        }
    }
}
