/*
 * Drives the accounting view models through their commands while HttpTest records the requests.
 * Each test then checks the endpoint, the verb, the posted JSON and what the view model lists or
 * alerts. Every test starts from CoreServices.SignedIn() and resolves a fresh view model. The list
 * pages are reached by taking the parameters captured in CoreServices.Navigation.Opened and
 * passing them to the target's SetParameters before loading it. Request bodies are matched with
 * wildcard patterns. A pattern fixes the order in which the named fields appear but ignores
 * whatever lies between them.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Accounting: branch and agent statistics, personal extra charges, settled orders,
    /// pending Mcash, Mcash history and grid columns.
    /// </summary>
    public class AccountingTests
    {
        /// <summary>
        /// Taken from ServerDateTime, so it agrees with the server-derived today that the refusal
        /// tests compare against.
        /// </summary>
        private static DateTime Yesterday => ServerDateTime.Today.AddDays(-1);

        [Fact]
        public async Task BranchSearchPostsRangeAndKeywordAndListsBranches()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<AccountingPartnerViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":1,\"partnerStats\":[{\"partnerId\":3,\"partnerName\":\"강남지점\"}]}");
            // A start date in the past. An end date of today is refused, as the next test shows.
            vm.StartDate = Yesterday.AddDays(-6);
            // Option index 2 with this keyword is expected to post the keyword as partnerName
            // after partnerId {"value":1}. Filter values are wrapped in value objects in the body.
            vm.SelectedSearchOptionIndex = 2;
            vm.SearchKeyword = "강남";

            await Ui.Run(() => vm.SearchPartnerCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/partners/list-partner-stats").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"partnerId\":{\"value\":1}*\"partnerName\":{\"value\":\"강남\"}*");
            Assert.Equal("강남지점", Assert.Single(vm.PartnerStatsList).PartnerName);
        }

        [Fact]
        public async Task BranchSearchRefusesToday()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<AccountingPartnerViewModel>();
            using var http = new HttpTest();
            // Ending the range today must stop the search before any request. No response is
            // queued, and ShouldNotHaveMadeACall confirms nothing was sent.
            vm.EndDate = ServerDateTime.Today;

            await Ui.Run(() => vm.SearchPartnerCommand.Execute(null));

            http.ShouldNotHaveMadeACall();
            Assert.Equal(Resources.msg_search_period_not_today_and_later, CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task AgentSearchPostsFilterAndListsAgents()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<AccountingAgentViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":1,\"agentStats\":[{\"agent\":{\"id\":7,\"agentNumber\":\"A-7\",\"user\":{\"name\":\"홍길동\"},\"partner\":{\"id\":1}}}]}");
            // Option index 3 searches by agent number. The body is also expected to carry
            // includeDeleted false.
            vm.SelectedSearchOptionIndex = 3;
            vm.SearchKeyword = "A-7";

            await Ui.Run(() => vm.SearchAgentCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/partners/list-agent-stats").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"agentNumber\":{\"value\":\"A-7\"}*\"includeDeleted\":false*");
            var row = Assert.Single(vm.AgentStatsList);
            Assert.Equal(7, row.AgentId);
            Assert.Equal("홍길동", row.AgentName);
        }

        [Fact]
        public async Task AdminAgentSearchCoversOneDayAtMost()
        {
            var settings = CoreServices.SignedIn();
            // An admin replaces the signed-in manager. The alert formats msg_search_period with 1,
            // so a start two days back is over the admin's limit.
            settings.User = new UserInfo(ManagerType.ADMIN, new User { Id = 9 }, null, null);
            var vm = CoreServices.Get<AccountingAgentViewModel>();
            using var http = new HttpTest();
            vm.StartDate = ServerDateTime.Today.AddDays(-2);

            await Ui.Run(() => vm.SearchAgentCommand.Execute(null));

            http.ShouldNotHaveMadeACall();
            Assert.Equal(string.Format(Resources.msg_search_period, 1), CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task PersonalExtraChargeSearchPostsAllOwnersOfMyBranch()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<AccountingViewModel>().PersonalCharge;
            using var http = new HttpTest();
            // No filter is set before searching. The owner selection is expected to show
            // Resources.all, and the request carries partnerId 1 with an empty cargoOwnerName.
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":1,\"agentExtraChargeHistories\":[{\"agentActivityName\":\"김철수\",\"agentPersonalExtraChargeTotalAmount\":8800}]}");

            await Ui.Run(() => vm.SearchCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/partners/cargo-owners/histories").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"partnerId\":1*\"cargoOwnerName\":\"\"*");
            Assert.Equal(Resources.all, vm.SelectedCargoOwner);
            Assert.Equal("김철수", Assert.Single(vm.Histories).AgentActivityName);
        }

        [Fact]
        public async Task BranchRowOpensItsDeliveredOrders()
        {
            CoreServices.SignedIn();
            var accounting = CoreServices.Get<AccountingPartnerViewModel>();
            // The command only records a navigation. The test takes its parameters and hands them
            // to a fresh order list, as the opened page would receive them.
            accounting.SelectedPartnerCommand.Execute(new PartnerStats { PartnerId = 3, PartnerName = "강남지점" });
            var opened = Assert.Single(CoreServices.Navigation.Opened);
            var vm = CoreServices.Get<OrderListViewModel>();
            vm.SetParameters(opened.Parameters);
            using var http = new HttpTest();
            // Two orders come back: one delivered, and one canceled with no deliveredAt. Only the
            // delivered one is expected in Orders.
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":2,\"orders\":[" +
                "{\"id\":1,\"orderNumber\":\"N-1\",\"status\":\"DELIVERED\",\"deliveredAt\":\"2024-03-01T10:00:00\"}," +
                "{\"id\":2,\"orderNumber\":\"N-2\",\"status\":\"CANCELED\"}]}");

            await Ui.Run(() => vm.LoadedCommand.Execute(null));

            Assert.Equal(ViewModelType.OrderList, opened.Type);
            http.ShouldHaveCalled("*/api/manager/v1/orders/list-partner-orders").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"partnerId\":3*\"statuses\":[\"DELIVERED\",\"CANCELED\"]*");
            Assert.Equal("강남지점", vm.Name);
            Assert.Equal("N-1", Assert.Single(vm.Orders).Number);
        }

        [Fact]
        public async Task AgentOrdersFollowTheCheckedStatuses()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<OrderListViewModel>();
            // The parameters an agent row would pass: entity type, agent id, name, and a range
            // from yesterday to today.
            vm.SetParameters(Tuple.Create(EntityType.Agent, (long?)7, "홍길동", Yesterday, ServerDateTime.Today));
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":0,\"orders\":[]}");

            await Ui.Run(() => vm.LoadedCommand.Execute(null));
            // Unchecking canceled must trigger a second search with only DELIVERED and clear
            // IsCheckedAll. The first load asked for both statuses, through the v2 find endpoint
            // rather than the branch list endpoint.
            await Ui.Run(() => vm.IsCheckedCanceled = false);

            http.ShouldHaveCalled("*/api/manager/v2/orders/find").WithRequestBody("*\"agentId\":{\"value\":7}*\"statuses\":[\"DELIVERED\",\"CANCELED\"]*");
            http.ShouldHaveCalled("*/api/manager/v2/orders/find").WithRequestBody("*\"statuses\":[\"DELIVERED\"]*");
            Assert.False(vm.IsCheckedAll);
        }

        [Fact]
        public async Task AgentPendingMcashListsTransfersAndTotal()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<McashPendingHistoryViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPendingAmount\":3000,\"mcashTransfers\":[{\"id\":\"t1\",\"orderId\":5,\"amount\":{\"amount\":3000},\"receiverName\":\"강남지점\"}]}");

            // SetParameters alone starts the load. An AgentStats argument selects the agent
            // endpoint, posted with the agent id.
            await Ui.Run(() => vm.SetParameters(new AgentStats { AgentId = 7, PartnerId = 1 }));

            http.ShouldHaveCalled("*/api/manager/v1/partners/agent-mcash-pending").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"agentId\":7*");
            Assert.Equal(Resources.mcash_pending_history, vm.ViewTitle);
            Assert.Equal(3000, vm.TotalMcashPendingAmount);
            Assert.Equal("강남지점", Assert.Single(vm.McashPendingList).ReceiverName);
        }

        [Fact]
        public async Task BranchPendingMcashOfAPartnerManagerNamesNoBranch()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<McashPendingHistoryViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPendingAmount\":0,\"mcashTransfers\":[]}");

            // A PartnerStats argument selects the branch endpoint instead. It is a GET with size
            // int.MaxValue, so all pending transfers come in one page, and the title is the
            // generic total_pending.
            await Ui.Run(() => vm.SetParameters(new PartnerStats { PartnerId = 3 }));

            http.ShouldHaveCalled("*/api/manager/v1/partners/mcash-pending").WithVerb(HttpMethod.Get).WithQueryParam("size", int.MaxValue);
            Assert.Equal(Resources.total_pending, vm.ViewTitle);
        }

        [Fact]
        public async Task BranchRowOpensItsMcashHistoryAndSearchesIt()
        {
            CoreServices.SignedIn();
            var accounting = CoreServices.Get<AccountingPartnerViewModel>();
            // UserId 11 on the branch row is what the history search must post as applicantUserId.
            accounting.McashHistoryCommand.Execute(new PartnerStats { PartnerId = 3, PartnerName = "강남지점", UserId = 11 });
            var opened = Assert.Single(CoreServices.Navigation.Opened);
            var vm = CoreServices.Get<McashHistoryViewModel>();
            vm.SetParameters(opened.Parameters);
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":1,\"entries\":[{\"referenceNumber\":\"R-1\",\"mainCategory\":\"LEASE\",\"amount\":{\"amount\":1000}}]}");

            await Ui.Run(() => vm.LoadedCommand.Execute(null));

            Assert.Equal(ViewModelType.McashHistory, opened.Type);
            http.ShouldHaveCalled("*/api/manager/v1/payments/find-mcash-entries").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"applicantUserId\":11*");
            Assert.Equal("강남지점", vm.TargetName);
            Assert.Equal("R-1", Assert.Single(vm.McashHistoryList).ReferenceNumber);
        }

        [Fact]
        public void ColumnSettingsSaveTheChosenOrderAndVisibility()
        {
            CoreServices.SignedIn();
            var list = DataListType.AccountingAgent.ToString();
            // Seeds a stored layout for the agent accounting grid: three columns, the third one
            // disabled.
            ViewSettingHelper.Save(new[]
            {
                new DataGridColumnSetting { Name = "name", Header = "기사명", DisplayIndex = 0, IsVisible = true, IsEnabled = true },
                new DataGridColumnSetting { Name = "fee", Header = "수수료", DisplayIndex = 1, IsVisible = true, IsEnabled = true },
                new DataGridColumnSetting { Name = "tax", Header = "세금", DisplayIndex = 2, IsVisible = true, IsEnabled = false },
            }, list);
            try
            {
                var vm = CoreServices.Get<DataGridColumnSettingViewModel>();
                vm.SetParameters(DataListType.AccountingAgent);
                // Moving index 1 to 0 puts "fee" first, so index 1 now holds "name", which is then
                // hidden.
                vm.Columns.Move(1, 0);
                vm.Columns[1].IsVisible = false;

                vm.SaveCommand.Execute(null);

                // Ordered by DisplayIndex, the saved list must read fee then name, with name
                // hidden and the disabled tax column absent. Removed equal to 1 shows that saving
                // also closed the popup.
                var saved = ViewSettingHelper.Load(list).OrderBy(c => c.DisplayIndex).ToList();
                Assert.Equal(new[] { "fee", "name" }, saved.Select(c => c.Name));
                Assert.Equal(new[] { true, false }, saved.Select(c => c.IsVisible));
                Assert.Equal(1, CoreServices.Navigation.Removed);
            }
            finally
            {
                // Deleted in finally, so a failed assertion does not leave this layout behind for
                // later tests.
                ViewSettingHelper.DeleteSetting(list);
            }
        }
    }
}
