/*
 * Tests the store list and the store popup's tabs against a Flurl HttpTest. The list tests sign in
 * through Screen and run the search or detail command. The tab tests open store 3's popup through
 * Tab, which passes the store, local manage type and wanted part, so the popup selects and loads
 * that tab. StoreServer answers the token request, the store detail and the extra fee list used by
 * opening and saving. Saves and detaches first send the manager password to the token endpoint,
 * and the tests then check that the data was fetched again and the password field emptied.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model.Enums;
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
    /// Stores: search, basic info, detaching extra fees and the sales region's
    /// data (its map page is a WebView2 page and not drawn here).
    /// </summary>
    public class ManagementStoreTests
    {
        /// <summary>
        /// Store 3 as the server returns it: local and operating, with empty policies and hours.
        /// Saves reload it, so a name changed on the form reverts to this one.
        /// </summary>
        private const string Detail = "{\"success\":true,\"store\":{\"id\":3,\"name\":\"샘플마라탕\",\"manageType\":\"LOCAL\"," +
            "\"operatingStatus\":\"OPERATING\",\"agentBuyingPossible\":true,\"orderExposurePolicies\":[],\"operatingHours\":{\"weeklyStoreHours\":[]}," +
            "\"storeAddresses\":{\"latlng\":{\"lat\":37.5,\"lng\":127.0}}}}";

        /// <summary>
        /// Answers the token, store and fee-list calls. The fee pattern ends in a wildcard so the
        /// paged query string still matches. The GET filters leave PUT and DELETE to each test's
        /// own responses.
        /// </summary>
        private static HttpTest StoreServer()
        {
            var http = new HttpTest();
            http.ForCallsTo("*/oauth/token").RespondWith("{\"access_token\":\"a2\",\"refresh_token\":\"r2\",\"expires_in\":3600}");
            http.ForCallsTo("*/stores/3").WithVerb(HttpMethod.Get).RespondWith(Detail);
            http.ForCallsTo("*/stores/3/extra-fees*").WithVerb(HttpMethod.Get).RespondWith("{\"success\":true,\"total\":2,\"totalPages\":1,\"extraFees\":[" +
                "{\"id\":21,\"title\":\"동 할증\",\"type\":\"POLYGON\",\"amount\":500},{\"id\":22,\"title\":\"우천 할증\",\"type\":\"UNCONDITIONAL\",\"amount\":1000}]}");
            return http;
        }

        /// <summary>
        /// The popup of local store 3 opened on one of its tabs, as the store page opens it;
        /// selecting the tab loads it.
        /// </summary>
        private static async Task<T> Tab<T>(StoreManagementPart part) where T : IStoreManagementPart
        {
            // Store 3, local, and the part to select, in the order the store page passes them.
            var popup = await Screen.Open<StoreManagementViewModel>(typeof(ManagementStoreViewModel), new Store { Id = 3 }, StoreManageType.Local, part);
            // SelectedPart is the tab for the part chosen; the cast fails if T is not that tab's
            // type.
            return (T)popup.SelectedPart;
        }

        [Fact]
        public async Task SearchFindsStoresOfOwnBranchByName()
        {
            Screen.SignedIn();
            var vm = CoreServices.Get<ManagementStoreViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"total\":1,\"totalPages\":1,\"newStoreCount\":1,\"monitoringPartnerId\":1,\"stores\":[{\"id\":3,\"name\":\"샘플마라탕\",\"isNew\":true}]}");
            // The spaces around the keyword are trimmed before it is sent.
            vm.SearchKeyword = " 마라탕 ";

            await Ui.Run(() => vm.SearchStoreCommand.Execute(null));

            // The body carries signed-in branch 1 as monitoringPartnerId, operating stores only by
            // default, and the first page of 20.
            http.ShouldHaveCalled("*/api/manager/v1/stores/find").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"monitoringPartnerId\":1*").WithRequestBody("*\"name\":\"마라탕\"*")
                .WithRequestBody("*\"operatingStatuses\":[\"OPERATING\"]*").WithRequestBody("*\"page\":1,\"size\":20*");
            Assert.Equal("샘플마라탕", Assert.Single(vm.Stores).Name);
            // NewStoreCount is taken from the response's newStoreCount.
            Assert.Equal(1, vm.NewStoreCount);
        }

        /// <summary>
        /// Three cases: no store-check permission; a store of branch 2 while the signed-in branch
        /// is 1; and an own-branch store with permission, the only case that opens.
        /// </summary>
        [Theory]
        [InlineData(false, 1, "not_have_store_detail_permission")]
        [InlineData(true, 2, "other_partner_store_detail_cannot_viewed")]
        [InlineData(true, 1, null)]
        public async Task StoreDetailOpensOnlyForOwnBranchWithPermission(bool storeCheckEnabled, long storePartnerId, string message)
        {
            var settings = Screen.SignedIn();
            settings.User.IsStoreCheckEnabled = storeCheckEnabled;
            var vm = CoreServices.Get<ManagementStoreViewModel>();
            using var http = new HttpTest();
            // monitoringPartnerId in the response decides whose store it is, and manageType LOCAL
            // becomes StoreManageType.Local.
            http.RespondWith($"{{\"success\":true,\"total\":1,\"totalPages\":1,\"monitoringPartnerId\":{storePartnerId},\"stores\":[{{\"id\":3,\"manageType\":\"LOCAL\"}}]}}");
            await Ui.Run(() => vm.SearchStoreCommand.Execute(null));

            vm.NavigateToStoreDetailsCommand.Execute(vm.Stores[0]);

            // Messages are looked up by resource key in the current resource culture; a null key
            // means no alert was shown.
            Assert.Equal(message == null ? null : Resources.ResourceManager.GetString(message, Resources.Culture), CoreServices.Alerts.LastMessage);
            // Navigation.Opened records what was opened. The popup opens only in the last case, on
            // its Basic tab, with the store row itself as the first parameter.
            Assert.Equal(message == null ? new object[] { vm.Stores[0], StoreManageType.Local, StoreManagementPart.Basic } : null,
                CoreServices.Navigation.Opened.SingleOrDefault(o => o.Type == ViewModelType.StoreManagement).Parameters);
        }

        [Fact]
        public async Task SavingBasicInfoRechecksPasswordThenPutsAndReloads()
        {
            Screen.SignedIn();
            using var http = StoreServer();
            http.RespondWith("{\"success\":true}");
            var tab = await Tab<StoreBasicViewModel>(StoreManagementPart.Basic);
            tab.Store.Name = "샘플마라탕 본점";
            tab.Store.AgentBuyingPossible = false;
            // This password is checked against the token endpoint before the PUT.
            tab.ManagerPassword = "manager-pw";

            await Ui.Run(() => tab.SaveCommand.Execute(null));

            // The username is the signed-in partner's login id, sent form-encoded with the typed
            // password.
            http.ShouldHaveCalled("*/oauth/token").WithRequestBody("*username=manager&password=manager-pw*");
            http.ShouldHaveCalled("*/api/manager/v1/stores/3").WithVerb(HttpMethod.Put)
                .WithRequestBody("*\"agentBuyingPossible\":false*").WithRequestBody("*\"storeName\":\"샘플마라탕 본점\"*");
            // Two GETs of the store: one on opening and one after the save.
            http.ShouldHaveCalled("*/stores/3").WithVerb(HttpMethod.Get).Times(2);
            // The reload replaces the edited name with the server's, which StoreServer never
            // changes.
            Assert.Equal("샘플마라탕", tab.Store.Name);
            // The password field is emptied after the save.
            Assert.Equal(string.Empty, tab.ManagerPassword);
        }

        [Fact]
        public async Task SaveRefusedByEditPolicyClosesThePopup()
        {
            Screen.SignedIn();
            using var http = StoreServer();
            // Only the PUT is refused; the GETs still match StoreServer.
            http.ForCallsTo("*/stores/3").WithVerb(HttpMethod.Put)
                .RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"STORE_EDIT_POLICY_IS_DISABLED\",\"displayMessage\":\"수정 권한이 없습니다\"}}", 403);
            var tab = await Tab<StoreBasicViewModel>(StoreManagementPart.Basic);
            var closed = false;
            // Records whether the tab raised ForceClosed.
            tab.ForceClosed += (_, _) => closed = true;
            tab.ManagerPassword = "manager-pw";

            await Ui.Run(() => tab.SaveCommand.Execute(null));

            Assert.Equal("수정 권한이 없습니다", CoreServices.Alerts.LastMessage);
            Assert.True(closed);
        }

        [Fact]
        public async Task DetachingCheckedExtraFeesSendsTheirIdsAndReloads()
        {
            Screen.SignedIn();
            using var http = StoreServer();
            http.RespondWith("{\"success\":true}");
            var tab = await Tab<StorePricingViewModel>(StoreManagementPart.Pricing);
            // Index 1 is fee 22 in StoreServer's list.
            tab.ExtraFees[1].IsChecked = true;
            tab.ManagerPassword = "manager-pw";

            await Ui.Run(() => tab.DetachExtraFeesCommand.Execute(null));

            // The confirmation is formatted with the number of checked fees, 1.
            Assert.Equal(string.Format(Resources.alert_delete_extra_fee, 1), CoreServices.Alerts.LastMessage);
            http.ShouldHaveCalled("*/api/manager/v1/stores/3/extra-fees").WithVerb(HttpMethod.Delete).WithRequestBody("{\"extraFeeIds\":[22]}");
            // Page 1 of the fees is fetched twice: on opening and after the detach.
            http.ShouldHaveCalled("*/stores/3/extra-fees*").WithVerb(HttpMethod.Get).WithQueryParam("page", 1).Times(2);
            // The reloaded list has nothing checked.
            Assert.Equal(0, tab.ExtraFees.CheckedItemCount);
        }

        [Fact]
        public async Task FeesAlreadyDetachedAreExplainedAndListReloaded()
        {
            Screen.SignedIn();
            using var http = StoreServer();
            // Only the DELETE is refused; the list GETs still match StoreServer.
            http.ForCallsTo("*/stores/3/extra-fees").WithVerb(HttpMethod.Delete)
                .RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"ALREADY_DETACHED_STORE_EXTRA_EXIST\",\"message\":\"m\"}}", 400);
            var tab = await Tab<StorePricingViewModel>(StoreManagementPart.Pricing);
            tab.ExtraFees[0].IsChecked = true;
            tab.ManagerPassword = "manager-pw";

            await Ui.Run(() => tab.DetachExtraFeesCommand.Execute(null));

            // The error code maps to a local message. The list is still reloaded and the password
            // cleared, as after a successful detach.
            Assert.Equal(Resources.already_detached_store_extra_exist, CoreServices.Alerts.LastMessage);
            http.ShouldHaveCalled("*/stores/3/extra-fees*").WithVerb(HttpMethod.Get).Times(2);
            Assert.Equal(string.Empty, tab.ManagerPassword);
        }

        [Fact]
        public async Task SalesRegionLoadsItsDongs()
        {
            Screen.SignedIn();
            using var http = StoreServer();
            // The radius and the two dong lists the region tab reads.
            http.ForCallsTo("*/stores/3/store-sales-region").RespondWith("{\"success\":true,\"salesRegion\":{\"radius\":3.5," +
                "\"storeSalesRegionAddresses\":{\"legalDongs\":[\"대치동\"],\"adminDongs\":[\"대치1동\",\"대치2동\"]}}}");

            // Opening on the Region tab loads it, so no command is run.
            var tab = await Tab<StoreRegionViewModel>(StoreManagementPart.Region);

            http.ShouldHaveCalled("*/api/manager/v1/stores/3/store-sales-region").WithVerb(HttpMethod.Get);
            Assert.Equal(new[] { "대치동" }, tab.LegalDongs);
            Assert.Equal(new[] { "대치1동", "대치2동" }, tab.AdminDongs);
            // IsLoading is back to false once the region has loaded.
            Assert.False(tab.IsLoading);
        }
    }
}
