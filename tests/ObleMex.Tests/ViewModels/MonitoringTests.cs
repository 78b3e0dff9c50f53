/*
 * Tests the order monitoring tab and the popups opened from it: order search, auto refresh,
 * in-place reload from a message, Excel export, agent assignment on the map, order status change,
 * partner order cancel and order history. Flurl's HttpTest fakes the server; queued or URL-routed
 * replies drive each case, while the Alerts and Navigation fakes on CoreServices record the
 * outcome. Tests that build a MonitoringViewModel end with Cleanup. AssignmentMap prepares the
 * assignment popup for order 201 and answers its confirmation popup through the navigation modal
 * hook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Order monitoring and its order popups.
    /// </summary>
    public class MonitoringTests
    {
        /// <summary>
        /// One on-duty agent, id 7 of partner 1, with no order and a map position.
        /// </summary>
        private const string Agents = "{\"success\":true,\"agents\":[{\"agentId\":7,\"contact\":{\"name\":\"홍길동\"},\"partner\":{\"id\":1}," +
                                      "\"status\":\"ON_DUTY\",\"orderStatus\":\"OFF_ORDER\",\"latLng\":{\"latitude\":37.5,\"longitude\":127.0}}]}";

        /// <summary>
        /// Builds an order search reply: totalItems is the number of orders given, the status
        /// counts are fixed at one assigned and one submitted, and each order belongs to partner 1.
        /// For example (101, "SUBMITTED") becomes
        /// {"id":101,"status":"SUBMITTED","monitoringPartnerId":1}, with the doubled braces
        /// producing literal ones.
        /// </summary>
        private static string FoundOrders(params (long Id, string Status)[] orders) =>
            "{\"success\":true,\"totalItems\":" + orders.Length + ",\"totalPages\":1," +
            "\"orderCount\":{\"assignedOrdersCount\":1,\"submittedOrdersCount\":1},\"orders\":[" +
            string.Join(",", orders.Select(o => $"{{\"id\":{o.Id},\"status\":\"{o.Status}\",\"monitoringPartnerId\":1}}")) + "]}";

        /// <summary>
        /// Queues the reply before running the search, so the tab starts with these rows; later
        /// replies queued by a test serve its next calls.
        /// </summary>
        private static async Task<MonitoringViewModel> SearchedTab(HttpTest http, params (long, string)[] orders)
        {
            var vm = CoreServices.Get<MonitoringViewModel>();
            http.RespondWith(FoundOrders(orders));
            await Ui.Run(() => vm.SearchOrderCommand.Execute(null));
            return vm;
        }

        [Fact]
        public async Task SearchListsFoundOrdersWithStatusCounts()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();

            var vm = await SearchedTab(http, (101, "SUBMITTED"), (102, "ASSIGNED"));

            // The first search asks for the last day with a page size of 50.
            http.ShouldHaveCalled("*/api/manager/v2/orders/find").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"lastDay\":true*").WithRequestBody("*\"size\":50*");
            Assert.Equal(new long?[] { 101, 102 }, vm.Orders.Select(o => o.Id));
            // The total comes from totalItems.
            Assert.Equal(2, vm.TotalOrderCount);
            // Per-status counts come from the reply's orderCount, not from counting the rows.
            Assert.Equal(1, vm.StatusFilters.Single(f => f.Item.Status == OrderStatus.ASSIGNED).Item.Count);
            Assert.True(vm.ExportToExcelCommand.CanExecute(null));
            vm.Cleanup();
        }

        [Fact]
        public async Task SelectingARowReEnablesTheRowMenu()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await SearchedTab(http, (101, "SUBMITTED"));
            // Clears the selection first, so setting it below is a real change.
            vm.SelectedOrder = null;
            var raised = false;
            vm.SelectOrderCommand.CanExecuteChanged += (_, _) => raised = true;

            vm.SelectedOrder = vm.Orders[0];

            // Setting the selected order must raise CanExecuteChanged, or the row menu would stay
            // disabled.
            Assert.True(raised);
            vm.Cleanup();
        }

        [Fact]
        public async Task AutoRefreshRepeatsLastSearchAtChosenIntervalUntilManual()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = CoreServices.Get<MonitoringViewModel>();
            // The tab registers its polling entry as soon as it is created.
            var polling = CoreServices.Get<IPollingService>().Pollings.Single(p => p.PollingAction.Target == vm);
            http.RespondWith(FoundOrders((111, "SUBMITTED")));

            vm.SelectedMonitoringInterval = MonitoringInterval.Every5Seconds;
            // This first polling run, before any search, sends no request, which is why only two
            // find calls are counted below.
            await Ui.Run(polling.PollingAction);
            await Ui.Run(() => vm.SearchOrderCommand.Execute(null));
            // The second polling run repeats the search just made.
            await Ui.Run(polling.PollingAction);

            Assert.True(polling.IsPolling);
            Assert.Equal(TimeSpan.FromSeconds(5), polling.Interval);
            http.ShouldHaveCalled("*/v2/orders/find").Times(2);
            // Switching back to manual stops the polling.
            vm.SelectedMonitoringInterval = MonitoringInterval.Manual;
            Assert.False(polling.IsPolling);
            vm.Cleanup();
        }

        [Fact]
        public async Task FailedRefreshKeepsRowsAndShowsServerMessage()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await SearchedTab(http, (121, "SUBMITTED"));
            // This second reply fails with the default 200 status; success false with a display
            // message is enough to count as a failure.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"ORDER_NOT_FOUND\",\"displayMessage\":\"조회 실패\"}}");

            await Ui.Run(vm.OnRefresh);

            // The rows from the earlier search are kept.
            Assert.Equal(121, vm.Orders.Single().Id);
            // The server's display message is shown verbatim.
            Assert.Equal("조회 실패", CoreServices.Alerts.LastMessage);
            vm.Cleanup();
        }

        [Fact]
        public async Task OrderChangedOnAnotherScreenIsReloadedInPlace()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await SearchedTab(http, (131, "SUBMITTED"), (132, "SUBMITTED"));
            http.RespondWith(FoundOrders((131, "ASSIGNED")));

            // The message is sent on the MonitoringViewModel channel with the changed order's id.
            await Ui.Run(() => WeakReferenceMessenger.Default.Send(new IdMessage(131), nameof(MonitoringViewModel)));

            // Only that order is fetched again, by orderIds.
            http.ShouldHaveCalled("*/v2/orders/find").WithRequestBody("*\"orderIds\":[131]*");
            // Order 131 is replaced in its own position with the new status, and 132 is left as it
            // was.
            Assert.Equal(new OrderStatus?[] { OrderStatus.ASSIGNED, OrderStatus.SUBMITTED }, vm.Orders.Select(o => o.Status));
            vm.Cleanup();
        }

        [Fact]
        public async Task ExcelExportPostsSearchAndReturnsServerFile()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.RespondWith("xlsx-bytes");
            var search = new MonitoringSearchInfo
            {
                IsRealTimeMonitoring = true,
                CheckedStatuses = new List<OrderStatus> { OrderStatus.DELIVERED },
                SpcOptionalChecked = true,
            };

            // Calls the order service directly, with the filter built from the search info.
            var res = await CoreServices.Get<IOrderService>().ExcelFindOrdersAsync(search.ToOrderFilter(null));

            // Expects a binary Accept header and the checked status in the body.
            http.ShouldHaveCalled("*/api/manager/v1/orders/excel-find-orders").WithVerb(HttpMethod.Post)
                .WithHeader("Accept", "application/octet-stream").WithRequestBody("*\"statuses\":[\"DELIVERED\"]*");
            // The response body comes back unchanged as the result's stream.
            Assert.Equal("xlsx-bytes", new StreamReader(res.Data).ReadToEnd());
        }

        [Fact]
        public async Task AssigningAgentOnMapConfirmsExtraChargeAndPostsAssignment()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The confirmation applies a 3000 extra charge and confirms.
            var vm = await AssignmentMap(http, "SUBMITTED", c =>
            {
                c.ExtraCharge.IsApplied = true;
                c.ExtraCharge.Amount = 3000;
                c.AssignCommand.Execute(null);
            });
            var scripts = new List<string>();
            // Records the name of every script the map runs.
            vm.ScriptExecutor.ScriptExcuted += (s, name, p) => scripts.Add(name);

            // The map reports the agent id as a string, the way the page script would.
            vm.ScriptHandler.SelectedAgent("7");
            await Ui.Run(() => vm.AssignAgentCommand.Execute(vm.SelectedAgent));

            // The extra charge is checked for partner 1 and order 201 before assigning.
            http.ShouldHaveCalled("*/partners/1/force-assign-extra-charge/201/check-addible");
            http.ShouldHaveCalled("*/api/manager/v1/orders/assign-agent").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"agentId\":7*\"orderId\":201*\"forceAssignExtraChargeAmount\":{\"amount\":3000*");
            // The map is told to select the agent.
            Assert.Contains("selectAgent", scripts);
            // The order is reloaded from the detail reply, which names agent 7.
            Assert.Equal(7, vm.Order.Agent.Id);
            // The assigned agent is now shown as on an order.
            Assert.Equal(AgentOrderStatus.ON_ORDER, vm.AgentOrderStatus);
        }

        [Fact]
        public async Task ExtraChargeAbove10000IsRefusedAndNothingAssigned()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await AssignmentMap(http, "SUBMITTED", c =>
            {
                c.ExtraCharge.IsApplied = true;
                // One above the top of the allowed range from 1 to 10000 that the alert reports.
                c.ExtraCharge.Amount = 10001;
                c.AssignCommand.Execute(null);
            });

            await Ui.Run(() => vm.AssignAgentCommand.Execute(vm.AgentList.Single()));

            Assert.Equal(string.Format(Resources.partner_extra_charge_validation_error_message, "Amount", 1, 10000), CoreServices.Alerts.LastMessage);
            // The refused charge stops the assignment before any request is sent.
            http.ShouldNotHaveCalled("*/orders/assign-agent");
        }

        [Fact]
        public async Task CanceledOrderIsNotAssigned()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The popup's order says SUBMITTED, but the server reports CANCELED when asked before
            // assigning.
            var vm = await AssignmentMap(http, "CANCELED", c => c.AssignCommand.Execute(null));

            await Ui.Run(() => vm.AssignAgentCommand.Execute(vm.AgentList.Single()));

            // Compared by prefix because the alert may carry more text after the resource message.
            Assert.StartsWith(Resources.msg_cancel_invalid_order_status, CoreServices.Alerts.LastMessage);
            // The status check comes first, so neither the extra charge check nor the assignment
            // is called.
            http.ShouldNotHaveCalled("*/check-addible");
            http.ShouldNotHaveCalled("*/orders/assign-agent");
        }

        [Fact]
        public async Task ChangingStatusPostsItAndClosesPopup()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            var vm = CoreServices.Get<ChangeOrderStatusViewModel>();
            // An ASSIGNED order of partner 1.
            vm.SetParameters(new Order { Id = 301, Status = OrderStatus.ASSIGNED, MonitoringPartnerId = 1 });

            await Ui.Run(() => vm.ChangeOrderStatusCommand.Execute(OrderStatus.PICKED_UP));

            http.ShouldHaveCalled("*/api/manager/v1/orders/change-status").WithVerb(HttpMethod.Post)
                .WithRequestJson(new { orderId = 301, orderStatus = "PICKED_UP" });
            // From ASSIGNED, awaiting, submitted and picked up are offered, while assigned,
            // delivered and canceled are hidden.
            Assert.True(vm.IsVisibleAwaiting && vm.IsVisibleSubmitted && vm.IsVisiblePickedUp);
            Assert.False(vm.IsVisibleAssigned || vm.IsVisibleDelivered || vm.IsVisibleCanceled);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task DecliningExtraChargeWarningSendsNoStatusChange()
        {
            CoreServices.SignedIn();
            // The alert fake answers no to every confirmation.
            CoreServices.Alerts.Answer = false;
            using var http = new HttpTest();
            var vm = CoreServices.Get<ChangeOrderStatusViewModel>();
            // The order carries a 3000 extra charge, so moving it back to SUBMITTED asks for
            // confirmation first.
            vm.SetParameters(new Order { Id = 304, Status = OrderStatus.ASSIGNED, MonitoringPartnerId = 1, ForceAssignExtraChargeAmount = 3000 });

            await Ui.Run(() => vm.ChangeOrderStatusCommand.Execute(OrderStatus.SUBMITTED));

            Assert.Equal(string.Format(Resources.order_status_change_message_format, OrderStatus.SUBMITTED.GetLocalizedDescription()),
                         CoreServices.Alerts.LastMessage);
            // Declining the warning means no request is made.
            http.ShouldNotHaveMadeACall();
        }

        [Fact]
        public async Task RefusedStatusChangeShowsServerMessageAndStaysOpen()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // A 400 with a display message for a status the server refuses.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"INVALID_ORDER_STATUS\",\"displayMessage\":\"변경할 수 없는 상태\"}}", 400);
            var vm = CoreServices.Get<ChangeOrderStatusViewModel>();
            vm.SetParameters(new Order { Id = 305, Status = OrderStatus.SUBMITTED, MonitoringPartnerId = 1 });

            await Ui.Run(() => vm.ChangeOrderStatusCommand.Execute(OrderStatus.AWAITING));

            Assert.Equal("변경할 수 없는 상태", CoreServices.Alerts.LastMessage);
            Assert.Equal(0, CoreServices.Navigation.Removed);
            // The command is enabled again after the failure, so the popup can still be used.
            Assert.True(vm.ChangeOrderStatusCommand.CanExecute(OrderStatus.AWAITING));
        }

        [Fact]
        public async Task CancellingPartnerSubmittedOrderPostsCancel()
        {
            var settings = CoreServices.SignedIn();
            // The partner uses partner-submitted orders, which together with the order's
            // PartnerSubmitOrderInfo enables cancelling.
            settings.User = new UserInfo(ManagerType.PARTNER, null, null, new Partner { Id = 1, UsePartnerSubmitOrder = true });
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            var vm = CoreServices.Get<ChangeOrderStatusViewModel>();
            vm.SetParameters(new Order { Id = 302, Status = OrderStatus.SUBMITTED, MonitoringPartnerId = 1, PartnerSubmitOrderInfo = new PartnerSubmitOrderInfo() });

            await Ui.Run(() => vm.CancelPartnerSubmitOrderCommand.Execute(null));

            // The cancel option is shown for this order.
            Assert.True(vm.IsVisibleCanceled);
            // The cancel goes to the order's own route, not to the status change route.
            http.ShouldHaveCalled("*/api/manager/v1/orders/302/cancel").WithVerb(HttpMethod.Post);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task HistoryListsOrderEventsOfTheOrder()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The history reply is a bare JSON array, with no success wrapper.
            http.RespondWith("[{\"type\":\"ORDER_ASSIGNED\",\"user\":{\"groupName\":\"MCC\",\"name\":\"상담원\"}," +
                             "\"agentAfter\":{\"name\":\"홍길동\",\"phone\":\"01012345678\"}}]");
            var vm = CoreServices.Get<OrderHistoryViewModel>();
            vm.SetParameters(new Order { Id = 303, Number = "N-303" });

            await Ui.Run(() => vm.RefreshCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/monitoring/order-events").WithVerb(HttpMethod.Get)
                .WithQueryParam("orderId", 303).WithQueryParam("page", 0).WithQueryParam("size", int.MaxValue);
            var e = Assert.Single(vm.OrderEventList);
            // The shown user name is not the reply's user.name, so it is derived from the event
            // rather than copied.
            Assert.Equal("한결", e.UserName);
            // The agent after the change is shown as its label, then the name with the phone in
            // parentheses.
            Assert.Equal($"{Resources.agent}: 홍길동(01012345678)", e.After.Single());
            // The updating flag is cleared once the refresh finishes.
            Assert.False(vm.IsUpdating);
        }

        [Fact]
        public async Task HistoryShowsEventsThatCarryOnlyOneSideOfAChange()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The first event has only a before side and the second only an after side.
            http.RespondWith("[{\"type\":\"PAYMENT_CANCELLED\",\"paymentsBefore\":[{\"payMethod\":\"CARD\",\"amount\":12000}]}," +
                             "{\"type\":\"OTHER\",\"requestedPickUpAtAfter\":\"2026-12-14T12:30:00\"}]");
            var vm = CoreServices.Get<OrderHistoryViewModel>();
            vm.SetParameters(new Order { Id = 303, Number = "N-303" });

            await Ui.Run(() => vm.RefreshCommand.Execute(null));

            Assert.Equal(2, vm.OrderEventList.Count);
            // An event with only a before side still gets an after line, marked as empty.
            Assert.Equal($"{Resources.payment_history}: {Resources.empty}", vm.OrderEventList[0].After.Single());
            // A pickup time shows only hour and minute.
            Assert.Equal($"{Resources.pickup_delay_at}: 12:30", vm.OrderEventList[1].After.Single());
        }

        /// <summary>
        /// The assignment map popup of order 201 with its agents loaded, as after the map page
        /// reported itself loaded; the confirmation popup is answered by <paramref name="confirm"/>.
        /// </summary>
        private static async Task<OrderAssignmentViewModel> AssignmentMap(HttpTest http, string serverStatus,
                                                                          Action<AgentAssignmentConfirmationViewModel> confirm)
        {
            // The agent list, the server's status check and the order detail used to reload the
            // order after assignment each have their own reply; the detail says ASSIGNED to agent
            // 7.
            http.ForCallsTo("*/agents-with-order-count*").RespondWith(Agents);
            http.ForCallsTo("*/get-order-status-for-assign").RespondWith($"{{\"success\":true,\"orderStatus\":\"{serverStatus}\"}}");
            http.ForCallsTo("*/orders/201/detail").RespondWith("{\"success\":true,\"order\":{\"id\":201,\"status\":\"ASSIGNED\",\"assignedAgent\":{\"id\":7}}}");
            // Every other call, such as the extra charge check and the assignment, gets a plain
            // success.
            http.RespondWith("{\"success\":true}");
            // The confirmation popup runs inline while assignment navigates: it is built with the
            // map as its caller, answered by confirm, then closed through its closing command as a
            // window close would.
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                Assert.Equal(ViewModelType.AgentAssignmentConfirmation, type);
                var popup = CoreServices.Get<AgentAssignmentConfirmationViewModel>();
                popup.SetCallViewModelType(typeof(AssignmentMapViewModelBase));
                popup.SetParameters(parameters);
                confirm(popup);
                popup.ClosingCommand.Execute(new CancelEventArgs());
            };
            var vm = CoreServices.Get<OrderAssignmentViewModel>();
            vm.SetParameters(new Order { Id = 201, Number = "N-201", Status = OrderStatus.SUBMITTED, MonitoringPartnerId = 1 });
            // The agents load only once the map and then its page script report themselves loaded.
            vm.MapLoadedCommand.Execute(null);
            await Ui.Run(vm.ScriptHandler.Loaded);
            return vm;
        }
    }
}
