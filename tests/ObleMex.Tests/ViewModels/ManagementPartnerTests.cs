/*
 * Tests the branch screens in the same way: Screen signs in a partner manager or an admin, a Flurl
 * HttpTest answers the requests, and each test runs one command and checks the outgoing call and
 * the screen's result. Branch supplies the record the popup edits and deletes. BranchServer
 * supplies the bank list, give-up policy and payment deposit the popup loads on opening. Screen,
 * also declared here, holds the sign-in and opening steps that the operator and store tests share.
 * Alerts.LastMessage records the popup's messages, and Alerts.Answer answers its confirmations.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Branches: search, the admin's edit and delete, and the admin's branch picker.
    /// </summary>
    public class ManagementPartnerTests
    {
        /// <summary>
        /// Branch 1, the same id as the signed-in partner, with the fields the save needs filled;
        /// the validation test blanks one of them.
        /// </summary>
        private static Partner Branch() => new Partner
        {
            Id = 1, Name = "강남지사", Number = "P-1",
            User = new User { UserId = "partner01", Name = "김대표", Email = "kim@example.com" },
            Contact = new Contact { PhoneNumber1 = "0212345678" },
            Address = new Address(),
            BankAccount = new BankAccount { Bank = new Bank { Code = "004" }, AccountNumber = "12345678", AccountHolder = "강남상사" },
            Enterprise = new Enterprise { CeoName = "김대표", Name = "강남상사", BusinessNumber = "1234567890" },
        };

        /// <summary>
        /// The three lookups the branch popup makes when it loads, matched by URL. The save or
        /// delete calls fall through to the test's own responses.
        /// </summary>
        private static HttpTest BranchServer()
        {
            var http = new HttpTest();
            http.ForCallsTo("*/codes/banks").RespondWith("{\"success\":true,\"banks\":[{\"code\":\"004\",\"name\":\"국민\"}]}");
            http.ForCallsTo("*/agent-give-up-policy").RespondWith("{\"success\":true,\"data\":[{\"freeGiveUpCount\":5}]}");
            http.ForCallsTo("*/payment-deposit").RespondWith("{\"success\":true,\"value\":30000}");
            return http;
        }

        [Fact]
        public async Task PartnerManagerSearchLoadsOwnBranchDetail()
        {
            // The default sign-in is a partner manager of branch 1, so search asks for that branch
            // alone with a query parameter instead of posting a find.
            Screen.SignedIn();
            var vm = CoreServices.Get<ManagementPartnerViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"partners\":[{\"id\":1,\"partnerName\":\"강남지사\"}]}");

            await Ui.Run(() => vm.SearchPartnerCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/partners").WithVerb(HttpMethod.Get).WithQueryParam("partnerId", 1);
            Assert.Equal("강남지사", Assert.Single(vm.PartnerList).Name);
        }

        [Fact]
        public async Task AdminSearchSendsKeywordInChosenField()
        {
            Screen.SignedIn(ManagerType.ADMIN);
            var vm = CoreServices.Get<ManagementPartnerViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalItems\":2,\"totalPages\":1,\"partners\":[{\"id\":1},{\"id\":2}]}");
            // Option 4 sends the keyword as ceoName; SearchLocation goes separately as dongName.
            vm.SelectedSearchOptionIndex = 4;
            vm.SearchKeyword = "김대표";
            vm.SearchLocation = "삼성동";

            await Ui.Run(() => vm.SearchPartnerCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/partners/find").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"ceoName\":{\"value\":\"김대표\"}*").WithRequestBody("*\"dongName\":{\"value\":\"삼성동\"}*");
            Assert.Equal(2, vm.PartnerList.Count);
        }

        [Fact]
        public async Task SavingBranchPutsChangesAndClosesPopup()
        {
            Screen.SignedIn(ManagerType.ADMIN);
            using var http = BranchServer();
            // This is the reply to the PUT or DELETE; the opening lookups match BranchServer's
            // filters first.
            http.RespondWith("{\"success\":true}");
            var vm = await Screen.Open<PartnerManagementViewModel>(typeof(ManagementPartnerViewModel), Branch());
            vm.Partner.Name = "강남본점";

            await Ui.Run(() => vm.SavePartnerCommand.Execute(null));

            // Bank code 004 comes from Branch's account and is sent as a plain field, not wrapped
            // the way partnerName is.
            http.ShouldHaveCalled("*/api/manager/v1/partners/1").WithVerb(HttpMethod.Put)
                .WithRequestBody("*\"partnerName\":{\"value\":\"강남본점\"}*").WithRequestBody("*\"code\":\"004\"*");
            // An admin gets an editable popup, and the policy and deposit loaded on opening are
            // exposed on it.
            Assert.False(vm.IsReadOnly);
            Assert.Equal(5, vm.CurrentAgentGiveUpPolicy.FreeGiveUpCount);
            Assert.Equal(30000, vm.PaymentDeposit);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task SavingBranchWithMissingFieldShowsFirstErrorAndSendsNothing()
        {
            Screen.SignedIn(ManagerType.ADMIN);
            using var http = BranchServer();
            http.RespondWith("{\"success\":true}");
            var vm = await Screen.Open<PartnerManagementViewModel>(typeof(ManagementPartnerViewModel), Branch());
            // Blanking one required field stops the save before any request is made.
            vm.Partner.Email = null;

            await Ui.Run(() => vm.SavePartnerCommand.Execute(null));

            // The required-field message is shown, and no PUT appears in the call log.
            Assert.Equal(Resources.msg_field_required, CoreServices.Alerts.LastMessage);
            Assert.DoesNotContain(http.CallLog, c => c.Request.Verb == HttpMethod.Put);
        }

        [Fact]
        public async Task DeletingBranchSendsDeleteAndClosesPopup()
        {
            Screen.SignedIn(ManagerType.ADMIN);
            using var http = BranchServer();
            http.RespondWith("{\"success\":true}");
            var vm = await Screen.Open<PartnerManagementViewModel>(typeof(ManagementPartnerViewModel), Branch());

            await Ui.Run(() => vm.DeletePartnerCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/partners/1").WithVerb(HttpMethod.Delete);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task DeletingBranchThatStillManagesStoresSaysSo()
        {
            Screen.SignedIn(ManagerType.ADMIN);
            using var http = BranchServer();
            // Only the DELETE is refused. MANAGING_STORE_EXIST is turned into a local message
            // naming the branch; the server's message field is not used.
            http.ForCallsTo("*/partners/1").WithVerb(HttpMethod.Delete)
                .RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"MANAGING_STORE_EXIST\",\"message\":\"m\"}}", 400);
            // The reply to every other call, so loading still succeeds.
            http.RespondWith("{\"success\":true}");
            var vm = await Screen.Open<PartnerManagementViewModel>(typeof(ManagementPartnerViewModel), Branch());

            await Ui.Run(() => vm.DeletePartnerCommand.Execute(null));

            Assert.Equal(string.Format(Resources.msg_fail_delete_partner_exist_store, "강남지사"), CoreServices.Alerts.LastMessage);
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task DeclinedBranchDeletionSendsNothing()
        {
            Screen.SignedIn(ManagerType.ADMIN);
            using var http = BranchServer();
            http.RespondWith("{\"success\":true}");
            var vm = await Screen.Open<PartnerManagementViewModel>(typeof(ManagementPartnerViewModel), Branch());
            // Answers no to the confirmation asked before deleting.
            CoreServices.Alerts.Answer = false;

            await Ui.Run(() => vm.DeletePartnerCommand.Execute(null));

            Assert.DoesNotContain(http.CallLog, c => c.Request.Verb == HttpMethod.Delete);
        }

        [Fact]
        public async Task AdminPicksBranchByNameForTheCaller()
        {
            Screen.SignedIn(ManagerType.ADMIN);
            using var http = BranchServer();
            // Called for the branch picked, and sets the agent form's performance-deposit flag.
            http.ForCallsTo("*/partners/1/performance-deposit").RespondWith("{\"success\":true,\"enable\":true}");
            // Serves the picker's find request with a single match.
            http.RespondWith("{\"success\":true,\"hasNext\":false,\"partners\":[{\"id\":1,\"partnerName\":\"강남지사\"}]}");
            var vm = await Screen.Open<AgentAdditionViewModel>(typeof(ManagementAgentViewModel));
            // Runs when SelectPartnerForAdminCommand opens the picker. It searches by name,
            // selects the first match and confirms, so the command resumes with that branch.
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                Assert.Equal(ViewModelType.PartnerSelectionForAdmin, type);
                var picker = Screen.Picker<PartnerSelectionForAdminViewModel>(typeof(AgentAdditionViewModel), parameters);
                picker.SearchKeyword = "강남";
                Ui.Run(() => picker.SearchCommand.Execute(null)).GetAwaiter().GetResult();
                picker.SelectedPartner = picker.Partners[0];
                picker.SelectCommand.Execute(null);
            };

            await Ui.Run(() => vm.SelectPartnerForAdminCommand.Execute(null));

            // The picker's keyword is sent as partnerName in the find body.
            http.ShouldHaveCalled("*/api/manager/v1/partners/find").WithRequestBody("*\"partnerName\":{\"value\":\"강남\"}*");
            Assert.Equal("강남지사", vm.Agent.SelectedPartner.Name);
            Assert.True(vm.Agent.PartnerPerformanceDepositEnabled);
            // Only the picker has been closed.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }
    }

    /// <summary>
    /// Opens the management screens as the program does and signs in the kinds of manager they
    /// serve.
    /// </summary>
    internal static class Screen
    {
        /// <summary>
        /// Signs in (a partner manager of partner 1 unless told otherwise) with a login id for the
        /// manager password checks, one branch and the server's default limits.
        /// </summary>
        public static IUserSettingsService SignedIn(ManagerType type = ManagerType.PARTNER)
        {
            // CoreServices.SignedIn returns the settings the view models read the user from; the
            // lines below overwrite them for the chosen manager type.
            var settings = CoreServices.SignedIn();
            // Partner 1 with login id manager. It yields partnerId 1 in requests and is the
            // username in the store password check.
            var partner = new Partner { Id = 1, Name = "강남지사", User = new User { UserId = "manager" } };
            // Each type sets just one of admin user, operator or partner. The operator carries
            // this partner as its branch, and id 9 for its own-record lookup.
            settings.User = type switch
            {
                ManagerType.ADMIN => new UserInfo(type, new User { UserId = "admin" }, null, null),
                ManagerType.OPERATOR => new UserInfo(type, null, new Operator { Id = 9, User = new User { UserId = "op009" }, Partner = partner }, null),
                _ => new UserInfo(type, null, null, partner),
            };
            // Cleared so the sign-in holds only the one branch above.
            settings.MultiPartners = null;
            settings.MetaData = new MetaData();
            return settings;
        }

        /// <summary>
        /// As NavigationService opens a popup: the caller's type, the parameters if any, then the
        /// view's Loaded.
        /// </summary>
        public static async Task<T> Open<T>(Type caller, params object[] parameters) where T : ManagerViewModelBase
        {
            // The view model comes from CoreServices, so it gets the same registered services the
            // tests replace.
            var vm = CoreServices.Get<T>();
            // The caller type is set first, before any parameters or Loaded run.
            vm.SetCallViewModelType(caller);
            // Parameters and Loaded run together inside Ui.Run, and awaiting it lets Loaded's
            // loads finish before Open returns.
            await Ui.Run(() =>
            {
                // With no parameters SetParameters is skipped, as for the operator popup opened to
                // add a record.
                if (parameters.Length > 0) vm.SetParameters(parameters);
                vm.LoadedCommand.Execute(null);
            });
            return vm;
        }

        /// <summary>
        /// As Open, for a picker that a caller's command opens: NavigateTo returns once it closes.
        /// </summary>
        public static T Picker<T>(Type caller, object[] parameters) where T : ManagerViewModelBase =>
            Open<T>(caller, parameters).GetAwaiter().GetResult();
    }
}
