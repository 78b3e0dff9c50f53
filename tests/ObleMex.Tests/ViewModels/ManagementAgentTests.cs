/*
 * Exercises the agent management screens: search, the addition popup, and the parts of the
 * per-agent popup. Every test signs in through Screen and fakes replies with HttpTest. AgentServer
 * stubs the token, bank list and username-check endpoints the popups call, and tests add their own
 * filtered or catch-all replies on top. Edits and deletes are expected to re-verify the manager's
 * password through the token endpoint before changing anything. Results are read from the call
 * log, the last alert, Navigation.Removed and the ForceClosed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Presentation.ViewModel.Popup.SubPage;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Agents: search, add, edit with the manager's password, delete, unshared
    /// stores and the login id check.
    /// </summary>
    public class ManagementAgentTests
    {
        /// <summary>
        /// Token reply for a correct manager password.
        /// </summary>
        private const string Token = "{\"access_token\":\"a2\",\"refresh_token\":\"r2\",\"expires_in\":3600}";

        /// <summary>
        /// Agent 7 of partner 1, employed, with bank code "004" matching the single bank
        /// AgentServer returns. The popups opened on this agent work from these fields.
        /// </summary>
        private static Agent Rider() => new Agent
        {
            Id = 7, Name = "홍길동", Number = "A-7", Partner = new Partner { Id = 1 }, EmploymentStatus = EmploymentStatus.Employed,
            User = new User { UserId = "rider07", Name = "홍길동" }, Contact = new Contact { PhoneNumber1 = "01012345678" },
            BankAccount = new BankAccount { Bank = new Bank { Code = "004" }, AccountNumber = "12345678", AccountHolder = "홍길동" },
        };

        /// <summary>
        /// The tokenStatus argument switches the token endpoint between success and a
        /// PASSWORD_INCORRECT refusal with that status. Banks and the username check always
        /// succeed, with the username free.
        /// </summary>
        private static HttpTest AgentServer(int tokenStatus = 200)
        {
            var http = new HttpTest();
            http.ForCallsTo("*/oauth/token").RespondWith(tokenStatus == 200 ? Token
                : "{\"success\":false,\"error\":{\"errorCode\":\"PASSWORD_INCORRECT\",\"message\":\"bad\"}}", tokenStatus);
            http.ForCallsTo("*/codes/banks").RespondWith("{\"success\":true,\"banks\":[{\"code\":\"004\",\"name\":\"국민\"}]}");
            http.ForCallsTo("*/check-username").RespondWith("{\"success\":true,\"canUse\":true}");
            return http;
        }

        /// <summary>
        /// The addition popup filled in as a manager does, the login id checked free.
        /// </summary>
        private static async Task<AgentAdditionViewModel> NewRider()
        {
            var vm = await Screen.Open<AgentAdditionViewModel>(typeof(ManagementAgentViewModel));
            var form = vm.Agent;
            form.Name = form.AccountHolder = "홍길동";
            form.UserId = "rider08";
            // The id check runs before the remaining fields are filled, using the free-username
            // reply from AgentServer.
            await Ui.Run(() => vm.CheckIdCommand.Execute(null));
            form.Password = form.ConfirmPassword = "secret1234";
            form.PhoneNumber1 = "01012345678";
            form.Address = new Address();
            // Index 1 of the bank list loaded from the stubbed bank codes.
            form.SelectedBank = vm.BankList[1];
            form.AccountNumber = "12345678";
            form.JoinedAt = new DateTime(2024, 1, 2);
            return vm;
        }

        /// <summary>
        /// The agent popup opened on one of its parts, as the management page opens it; selecting
        /// the part loads it.
        /// </summary>
        private static async Task<T> Part<T>(AgentManagementPart part) where T : IAgentManagementPart
        {
            // The part to select and the agent are passed as the popup's navigation parameters,
            // and the opener is the management page.
            var popup = await Screen.Open<AgentManagementViewModel>(typeof(ManagementAgentViewModel), part, Rider());
            return (T)popup.SelectedPart;
        }

        [Fact]
        public async Task SearchFindsAgentsByNameAndEmployment()
        {
            Screen.SignedIn();
            var vm = CoreServices.Get<ManagementAgentViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"agents\":[{\"id\":7,\"agentNumber\":\"A-7\",\"user\":{\"name\":\"홍길동\"}}]}");
            // Employment status is taken from the page's own list so the request carries its
            // value, EMPLOYED.
            vm.SelectedEmploymentStatus = vm.EmploymentStatuses.GetByValue(EmploymentStatus.Employed);
            // Index 2 is the search option that the request shows as agentName.
            vm.SelectedSearchOptionIndex = 2;
            vm.SearchKeyword = "홍길동";

            await Ui.Run(() => vm.SearchAgentCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/agents/find").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"agentName\":{\"value\":\"홍길동\"}*").WithRequestBody("*\"employmentStatus\":\"EMPLOYED\"*");
            Assert.Equal("A-7", Assert.Single(vm.AgentList).Number);
        }

        [Fact]
        public async Task AddingAgentPostsFormAndClosesPopup()
        {
            Screen.SignedIn();
            using var http = AgentServer();
            // Catch-all reply, used among others by the final POST that creates agent 8.
            http.RespondWith("{\"success\":true,\"agent\":{\"id\":8}}");
            var vm = await NewRider();

            await Ui.Run(() => vm.AddAgentCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/agents").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"agentName\":\"홍길동\"*").WithRequestBody("*\"username\":\"rider08\"*").WithRequestBody("*\"partnerId\":1*");
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task RefusedDepositReloadsBranchDepositSetting()
        {
            Screen.SignedIn();
            using var http = AgentServer();
            // The first deposit reply, disabled, is read when the popup opens; the second,
            // enabled, is only read by the reload that follows the refusal.
            http.ForCallsTo("*/partners/1/performance-deposit").RespondWith("{\"success\":true,\"enable\":false}").RespondWith("{\"success\":true,\"enable\":true}");
            // Only the create POST is refused, with a 400 whose displayMessage becomes the alert.
            http.ForCallsTo("*/api/manager/v1/agents").WithVerb(HttpMethod.Post)
                .RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"NOT_ALLOW_SET_PERFORMANCE_DEPOSIT_VALUE\",\"displayMessage\":\"보증금을 설정할 수 없습니다\"}}", 400);
            var vm = await NewRider();

            await Ui.Run(() => vm.AddAgentCommand.Execute(null));

            Assert.Equal("보증금을 설정할 수 없습니다", CoreServices.Alerts.LastMessage);
            // Seeing the enabled flag proves the setting was fetched again after the refusal.
            Assert.True(vm.Agent.PartnerPerformanceDepositEnabled);
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task EditingAgentRechecksManagerPasswordThenPutsChanges()
        {
            Screen.SignedIn();
            using var http = AgentServer();
            // The PUT reply echoes the new name so the test can see the saved copy refreshed from
            // the server.
            http.ForCallsTo("*/agents/7").WithVerb(HttpMethod.Put).RespondWith("{\"success\":true,\"agent\":{\"id\":7,\"user\":{\"name\":\"홍길순\"}}}");
            http.RespondWith("{\"success\":true}");
            var basic = await Part<AgentBasicViewModel>(AgentManagementPart.Basic);
            basic.Agent.Name = "홍길순";
            basic.ManagerPassword = "manager-pw";

            await Ui.Run(() => basic.SaveAgentCommand.Execute(null));

            // The password is re-verified as a token request with username manager before the
            // agent is changed.
            http.ShouldHaveCalled("*/oauth/token").WithRequestBody("*username=manager&password=manager-pw*");
            http.ShouldHaveCalled("*/api/manager/v1/agents/7").WithVerb(HttpMethod.Put).WithRequestBody("*\"name\":{\"value\":\"홍길순\"}*");
            Assert.Equal("홍길순", basic.OrigSource.Name);
            // After a successful save the entered manager password is cleared, so the next edit
            // needs it again.
            Assert.Equal(string.Empty, basic.ManagerPassword);
        }

        [Theory]
        [InlineData("", "msg_input_miss_manager_password")]
        [InlineData("wrong", "msg_not_matching_manager_password")]
        public async Task EditWithoutRightManagerPasswordSendsNothing(string password, string message)
        {
            Screen.SignedIn();
            // Token requests fail with 400. The empty case is expected to stop before any request;
            // the wrong password is refused by the token endpoint. Either way no PUT may follow.
            using var http = AgentServer(400);
            http.RespondWith("{\"success\":true}");
            var basic = await Part<AgentBasicViewModel>(AgentManagementPart.Basic);
            basic.ManagerPassword = password;

            await Ui.Run(() => basic.SaveAgentCommand.Execute(null));

            Assert.Equal(Resources.ResourceManager.GetString(message, Resources.Culture), CoreServices.Alerts.LastMessage);
            Assert.DoesNotContain(http.CallLog, c => c.Request.Verb == HttpMethod.Put);
        }

        [Fact]
        public async Task SavingAgentThatNoLongerExistsClosesItsPopup()
        {
            Screen.SignedIn();
            using var http = AgentServer();
            // The PUT is refused with AGENT_DOES_NOT_EXIST; its displayMessage is expected as the
            // alert.
            http.ForCallsTo("*/agents/7").WithVerb(HttpMethod.Put)
                .RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"AGENT_DOES_NOT_EXIST\",\"displayMessage\":\"기사가 없습니다\"}}", 400);
            http.RespondWith("{\"success\":true}");
            var basic = await Part<AgentBasicViewModel>(AgentManagementPart.Basic);
            var closed = false;
            basic.ForceClosed += (_, _) => closed = true;
            basic.ManagerPassword = "manager-pw";

            await Ui.Run(() => basic.SaveAgentCommand.Execute(null));

            Assert.Equal("기사가 없습니다", CoreServices.Alerts.LastMessage);
            // The missing agent makes the part raise ForceClosed so its popup closes.
            Assert.True(closed);
        }

        [Fact]
        public async Task DeletingAgentRechecksPasswordThenDeletesAndClosesItsPopup()
        {
            Screen.SignedIn();
            using var http = AgentServer();
            http.RespondWith("{\"success\":true}");
            var basic = await Part<AgentBasicViewModel>(AgentManagementPart.Basic);
            var closed = false;
            basic.ForceClosed += (_, _) => closed = true;
            basic.ManagerPassword = "manager-pw";

            await Ui.Run(() => basic.DeleteAgentCommand.Execute(null));

            http.ShouldHaveCalled("*/oauth/token").WithRequestBody("*password=manager-pw*");
            http.ShouldHaveCalled("*/api/manager/v1/agents/7").WithVerb(HttpMethod.Delete);
            Assert.True(closed);
        }

        [Fact]
        public async Task AgentOfAnAiDispatchBranchAskedForItsUnsharedStoresOpensOnItsBasicPart()
        {
            Screen.SignedIn();
            using var http = AgentServer();
            var rider = Rider();
            // An AI-dispatch partner is expected to drop the unshared-stores part, so the request
            // for that part falls back to the basic part.
            rider.Partner.IsAiDispatchEnabled = true;

            var popup = await Screen.Open<AgentManagementViewModel>(typeof(ManagementAgentViewModel), AgentManagementPart.UnsharedStores, rider);

            Assert.IsType<AgentBasicViewModel>(popup.SelectedPart);
            Assert.DoesNotContain(AgentManagementPart.UnsharedStores, popup.ManagementParts.Keys);
        }

        [Fact]
        public async Task SavingUnsharedStoresPutsTheUncheckedOnesAndReloads()
        {
            Screen.SignedIn();
            using var http = AgentServer();
            // Two stores, 11 and 12, are listed as unshared.
            http.ForCallsTo("*/agents/7/unshared-stores").WithVerb(HttpMethod.Get).RespondWith("{\"success\":true,\"stores\":[" +
                "{\"id\":11,\"name\":\"가게1\",\"status\":\"OPERATING\",\"manageType\":\"LOCAL\",\"monitoringPartnerId\":1}," +
                "{\"id\":12,\"name\":\"가게2\",\"status\":\"OPERATING\",\"manageType\":\"LOCAL\",\"monitoringPartnerId\":1}]}");
            http.ForCallsTo("*/agents/7/unshared-stores").WithVerb(HttpMethod.Put).RespondWith("{\"success\":true,\"modified\":true}");
            var part = await Part<AgentUnsharedStoresViewModel>(AgentManagementPart.UnsharedStores);
            // Checking the second entry (store 12) leaves only store 11 unchecked, which is what
            // the PUT is expected to send.
            part.Stores[1].IsChecked = true;
            part.ManagerPassword = "manager-pw";

            await Ui.Run(() => part.SaveCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/agents/7/unshared-stores").WithVerb(HttpMethod.Put)
                .WithRequestBody("{\"unsharedStoreIds\":[11]}");
            Assert.Equal(Resources.already_saved_unshared_stores_guide, CoreServices.Alerts.LastMessage);
            // Two GETs: the load when the part opens and the reload after the save.
            http.ShouldHaveCalled("*/agents/7/unshared-stores").WithVerb(HttpMethod.Get).Times(2);
            Assert.Equal(2, part.Stores.Count);
        }

        [Fact]
        public async Task PickedTargetStoresGoBackToTheAgentsList()
        {
            var settings = Screen.SignedIn();
            // Limit 2: the agent already has store 11, and picking store 13 brings the total to
            // two, within the limit.
            settings.MetaData.MaxUnsharedStoreCount = 2;
            using var http = AgentServer();
            http.ForCallsTo("*/agents/7/unshared-stores").RespondWith("{\"success\":true,\"stores\":[{\"id\":11,\"name\":\"가게1\",\"monitoringPartnerId\":1}]}");
            http.RespondWith("{\"success\":true,\"total\":2,\"totalPages\":1,\"monitoringPartnerId\":1,\"stores\":[{\"id\":11,\"name\":\"가게1\"},{\"id\":13,\"name\":\"가게3\"}]}");
            var part = await Part<AgentUnsharedStoresViewModel>(AgentManagementPart.UnsharedStores);
            // The modal callback plays the picker synchronously inside the navigate command. Store
            // 11 must arrive pre-checked as already chosen; store 13 is checked and applied.
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                Assert.Equal(ViewModelType.UnsharedTargetStores, type);
                var picker = Screen.Picker<UnsharedTargetStoresViewModel>(typeof(AgentUnsharedStoresViewModel), parameters);
                Assert.True(picker.SearchedStores.Single(s => s.Item.Id == 11).IsChecked);
                var store13 = picker.SearchedStores.Single(s => s.Item.Id == 13);
                store13.IsChecked = true;
                picker.CheckStoreCommand.Execute(store13);
                picker.ApplyCommand.Execute(null);
            };

            part.NavigateTargetStoresCommand.Execute(null);

            // The store search is scoped by the monitoring partner id taken from the unshared
            // stores.
            http.ShouldHaveCalled("*/api/manager/v1/stores/find").WithVerb(HttpMethod.Post).WithRequestBody("*\"monitoringPartnerId\":1*");
            // The result lists the newly picked store 13 ahead of the existing store 11.
            Assert.Equal(new long[] { 13, 11 }, part.Stores.Select(s => s.Item.Id));
            // One removal: the picker closed after a successful apply.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task PickingMoreTargetStoresThanAllowedKeepsPopupOpen()
        {
            var settings = Screen.SignedIn();
            // Limit 1 while store 11 is already chosen, so checking store 13 makes two and must be
            // refused.
            settings.MetaData.MaxUnsharedStoreCount = 1;
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"total\":1,\"totalPages\":1,\"monitoringPartnerId\":1,\"stores\":[{\"id\":13,\"name\":\"가게3\"}]}");
            var chosen = new List<UnsharedStore> { new UnsharedStore { Id = 11, MonitoringPartnerId = 1 } };
            var vm = await Screen.Open<UnsharedTargetStoresViewModel>(typeof(AgentUnsharedStoresViewModel), chosen);
            var store13 = vm.SearchedStores[0];
            store13.IsChecked = true;

            vm.CheckStoreCommand.Execute(store13);
            vm.ApplyCommand.Execute(null);

            // The guide text is formatted with the limit, 1.
            Assert.Equal(string.Format(Resources.max_unshared_target_store_guide, 1), CoreServices.Alerts.LastMessage);
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        [Theory]
        [InlineData(" ", null, "msg_input_id", false)]
        [InlineData("rid", null, "msg_error_user_id_min_length", false)]
        [InlineData("rider01", false, "msg_not_user_id", false)]
        [InlineData("rider01", true, "msg_use_id", true)]
        public async Task IdCheckTellsWhetherLoginIdIsFree(string userId, bool? canUse, string message, bool confirmed)
        {
            Screen.SignedIn();
            using var http = new HttpTest();
            // The reply says true only when canUse is true; the null cases never reach the server,
            // so their reply is unused.
            http.RespondWith($"{{\"success\":true,\"canUse\":{(canUse == true ? "true" : "false")}}}");
            var vm = CoreServices.Get<AgentAdditionViewModel>();
            vm.Agent.UserId = userId;

            await Ui.Run(() => vm.CheckIdCommand.Execute(null));

            Assert.Equal(Resources.ResourceManager.GetString(message, Resources.Culture), CoreServices.Alerts.LastMessage);
            Assert.Equal(confirmed, vm.Agent.IsConfirmedUserId);
            // Exactly one check-username call for the two server cases, none for the two refused
            // locally.
            Assert.Equal(canUse.HasValue ? 1 : 0, http.CallLog.Count);
            if (canUse.HasValue)
                http.ShouldHaveCalled("*/api/manager/v1/accounts/check-username").WithRequestBody("{\"username\":\"rider01\"}");
        }
    }
}
