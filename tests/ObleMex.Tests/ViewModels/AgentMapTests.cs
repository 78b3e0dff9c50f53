using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Agent monitoring map (jobs 34, 37, 38; AgentMonitoringViewModel itself needs
    /// CollectionViewSource, which the test-only WPF shim lacks, so job 34 runs through its service).
    /// </summary>
    public class AgentMapTests
    {
        [Fact]
        public async Task AgentSearchAsksForAgentsWithTheirOrderCounts()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"agents\":[{\"agentId\":7,\"contact\":{\"name\":\"홍길동\"},\"status\":\"REJECTING_ORDERS\"," +
                             "\"orderStatus\":\"ON_ORDER\",\"assigned\":2,\"hasDirectDelivery\":true}]}");

            var res = await CoreServices.Get<IPartnerService>().GetAgentsWithOrderCountAsync(1, "홍", new List<AgentOrderStatus> { AgentOrderStatus.ON_ORDER },
                new List<AgentStatus> { AgentStatus.ON_DUTY, AgentStatus.REJECTING_ORDERS }, false, null);

            http.ShouldHaveCalled("*/api/manager/v1/monitoring/agents-with-order-count").WithVerb(HttpMethod.Get)
                .WithQueryParam("partnerId", 1).WithQueryParam("agentName", "홍")
                .WithQueryParam("statuses", "ON_DUTY,REJECTING_ORDERS").WithQueryParam("otherPartnerAgent", false);
            var agent = res.Data.Single();
            Assert.Equal(AgentStatus.REJECTING_ORDERS, agent.Status);
            Assert.Equal(2, agent.Assigned);
            Assert.Equal(DisplayDeliveryType.DirectDelivery, agent.DeliveryType);
        }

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
            http.ForCallsTo("*/get-order-status-for-assign").RespondWith("{\"success\":true,\"orderStatus\":\"SUBMITTED\",\"requestAgentHasPending\":true}");
            http.RespondWith("{\"success\":true}");
            var vm = MultiOrdersAssignment(511, 512);
            string question = null;

            await Ui.Run(() =>
            {
                vm.LoadedCommand.Execute(null);
                SpinWait.SpinUntil(() => vm.CurrentOrder?.IsConfirmationRequired == true, 5000);
                question = vm.CurrentOrder.ResultMessage;
                vm.CancelOrderAssignmentCommand.Execute(vm.CurrentOrder);
                SpinWait.SpinUntil(() => vm.CurrentOrder?.Order.Id == 512 && vm.CurrentOrder.IsConfirmationRequired, 5000);
                vm.AssignOrderCommand.Execute(vm.CurrentOrder);
            });

            Assert.Contains(Resources.alert_assign_pending, question);
            http.ShouldHaveCalled("*/orders/assign-agent").WithRequestBody("*\"orderId\":512*");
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
            vm.SetParameters(new Order { Id = 601, MonitoringPartnerId = 1, ForceAssignExtraChargeAmount = 3000.9, Agent = new AssignedAgent { Name = "홍길동" } },
                             null, false);
            bool? answer = null;
            var map = new object();
            WeakReferenceMessenger.Default.Register<ConfirmMessage, string>(map, nameof(AgentMonitoringViewModel), (r, m) => answer = m.IsConfirmed);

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
