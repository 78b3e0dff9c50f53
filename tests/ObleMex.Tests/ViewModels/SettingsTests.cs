/*
 * Drives the settings page view models (announcements, preferences and informed terms) against
 * Flurl's HttpTest fakes and the CoreServices recorders. Every test signs in first. HTTP tests run
 * commands or property changes inside Ui.Run, so any follow-up calls a change starts have
 * completed before assertions. ForCallsTo answers list and inform requests with fixed JSON, while
 * a catch-all RespondWith answers the rest, such as read, delete, post or sign. Preference tests
 * overwrite settings.Preferences and put the saved value back after reading.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Domain.Enums;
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
    /// Settings page: announcements, preferences and informed terms.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// The first announcement (id 5) is unread and the second (id 6) is read. hasNext with
        /// totalPages 2 lets the next-page command run, while the absence of hasPrevious keeps
        /// previous-page disabled.
        /// </summary>
        private const string TwoAnnouncements = "{\"success\":true,\"hasNext\":true,\"totalPages\":2,\"announcements\":[" +
            "{\"id\":5,\"title\":\"점검 안내\",\"read\":false},{\"id\":6,\"title\":\"휴무\",\"read\":true}]}";

        /// <summary>
        /// Refreshing the page loads its announcement list. The wait covers the list GET and the
        /// read POST that selecting the first item triggers, so callers see a settled Announcement
        /// sub view model.
        /// </summary>
        private static async Task<SettingAnnouncementViewModel> OpenAnnouncementsAsync()
        {
            var page = CoreServices.Get<SettingViewModel>();
            await Ui.Run(() => page.OnRefresh());
            return page.Announcement;
        }

        [Fact]
        public async Task SettingsPageListsAnnouncementsAndMarksTheFirstRead()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // Only list queries match this route. The catch-all below answers the read POST, so
            // the two responses never mix.
            http.ForCallsTo("*/announcements?*").RespondWith(TwoAnnouncements);
            http.RespondWith("{\"success\":true}");

            var vm = await OpenAnnouncementsAsync();

            // Paging starts at page 0, and the page size sent is 13.
            http.ShouldHaveCalled("*/api/manager/v1/announcements").WithVerb(HttpMethod.Get)
                .WithQueryParam("page", 0).WithQueryParam("size", 13);
            // Loading selects the first item. Because id 5 was unread, a read call goes out and
            // the item's Read flag turns true locally, as asserted below.
            http.ShouldHaveCalled("*/api/manager/v1/announcements/5/read").WithVerb(HttpMethod.Post);
            Assert.Equal(2, vm.AnnouncementList.Count);
            Assert.Equal("점검 안내", vm.SelectedAnnouncement.Title);
            Assert.True(vm.SelectedAnnouncement.Read);
            Assert.True(vm.NextPageCommand.CanExecute(null));
            Assert.False(vm.PreviousPageCommand.CanExecute(null));
        }

        [Fact]
        public async Task SelectingAReadAnnouncementSendsNoReadCall()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/announcements?*").RespondWith(TwoAnnouncements);
            http.RespondWith("{\"success\":true}");
            var vm = await OpenAnnouncementsAsync();

            // Selecting id 6, which arrived with read true, must not post another read call.
            await Ui.Run(() => vm.SelectedAnnouncement = vm.AnnouncementList[1]);

            http.ShouldNotHaveCalled("*/announcements/6/read");
        }

        [Fact]
        public async Task PostingAnAnnouncementSendsItClosesTheWindowAndReloadsTheSettingsList()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/announcements?*").RespondWith(TwoAnnouncements);
            http.RespondWith("{\"success\":true,\"announcement\":{\"id\":9}}");
            // The page view model is created before the post so the test can see the list reload
            // it triggers afterwards, which gives the two items asserted at the end.
            var page = CoreServices.Get<SettingViewModel>();
            var vm = CoreServices.Get<AnnouncementViewModel>();
            vm.Title = "점검 안내";
            vm.Message = "내일 점검합니다";
            vm.IsValidMarkdown = true;
            vm.IsForPartner = true;

            await Ui.Run(() => vm.SendAnnouncementCommand.Execute(null));

            // The body pattern needs message, partnersOnly and title in that order; IsForPartner
            // is what becomes partnersOnly true.
            http.ShouldHaveCalled("*/api/manager/v1/announcements").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"message\":\"내일 점검합니다\"*\"partnersOnly\":true*\"title\":\"점검 안내\"*");
            Assert.Equal(1, CoreServices.Navigation.Removed);
            Assert.Equal(2, page.Announcement.AnnouncementList.Count);
        }

        [Fact]
        public async Task AnnouncementNeedsTitleMessageAndValidMarkdownAndStaysOpenWhenRefused()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // Every call is refused with a 400, so the send below fails.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"FAILED\"}}", 400);
            var vm = CoreServices.Get<AnnouncementViewModel>();
            // A whitespace-only title keeps the command disabled even with a message and valid
            // markdown; a real title enables it.
            vm.Title = " ";
            vm.Message = "본문";
            vm.IsValidMarkdown = true;
            Assert.False(vm.SendAnnouncementCommand.CanExecute(null));
            vm.Title = "제목";
            Assert.True(vm.SendAnnouncementCommand.CanExecute(null));

            await Ui.Run(() => vm.SendAnnouncementCommand.Execute(null));

            // After a refusal the popup stays open, keeps the typed title and clears the loading
            // flag.
            Assert.Equal(0, CoreServices.Navigation.Removed);
            Assert.Equal("제목", vm.Title);
            Assert.False(vm.IsLoading);
        }

        [Fact]
        public async Task DeletingTheSelectedAnnouncementAsksThenDeletesAndReloads()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/announcements?*").RespondWith(TwoAnnouncements);
            http.RespondWith("{\"success\":true}");
            var vm = await OpenAnnouncementsAsync();

            // Deletes the selected announcement (id 5, picked on load) after the alert question,
            // which the recorder answers yes by default. The list is then fetched a second time.
            await Ui.Run(() => vm.DeleteAnnouncementCommand.Execute(null));

            Assert.Equal(Resources.alert_delete_annoucement, CoreServices.Alerts.LastMessage);
            http.ShouldHaveCalled("*/api/manager/v1/announcements/5").WithVerb(HttpMethod.Delete);
            http.ShouldHaveCalled("*/announcements?*").Times(2);
        }

        [Fact]
        public async Task DeclinedDeleteQuestionDeletesNothing()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/announcements?*").RespondWith(TwoAnnouncements);
            http.RespondWith("{\"success\":true}");
            var vm = await OpenAnnouncementsAsync();
            // The recorder now answers no to the delete question, so no DELETE call may go out.
            CoreServices.Alerts.Answer = false;

            await Ui.Run(() => vm.DeleteAnnouncementCommand.Execute(null));

            http.ShouldNotHaveCalled("*/announcements/5");
        }

        [Fact]
        public async Task DeletingTheOnlyAnnouncementOfALaterPageGoesBackAPage()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // List responses are handed out in order: page 0 with two items, page 1 holding only
            // id 7 with hasPrevious, then page 0 again.
            http.ForCallsTo("*/announcements?*").RespondWith(TwoAnnouncements)
                .RespondWith("{\"success\":true,\"hasPrevious\":true,\"totalPages\":2,\"announcements\":[{\"id\":7,\"read\":true}]}")
                .RespondWith(TwoAnnouncements);
            http.RespondWith("{\"success\":true}");
            var vm = await OpenAnnouncementsAsync();
            await Ui.Run(() => vm.NextPageCommand.Execute(null));

            // Removing id 7 empties page 1, so the reload asks for page 0. That makes page 0
            // requested twice (open and reload) and page 1 once (next page).
            await Ui.Run(() => vm.DeleteAnnouncementCommand.Execute(null));

            http.ShouldHaveCalled("*/announcements/7").WithVerb(HttpMethod.Delete);
            http.ShouldHaveCalled("*/announcements?*").WithQueryParam("page", 1).Times(1);
            http.ShouldHaveCalled("*/announcements?*").WithQueryParam("page", 0).Times(2);
        }

        [Fact]
        public void SavedPreferencesAreReadAtStartAndShownOnThePreferencesTab()
        {
            var settings = CoreServices.SignedIn();
            var saved = settings.Preferences;

            // The constructor arguments map, in order, to popup off, sound on, sound level 4 and
            // ROAD pins, as the asserts check. Read runs before the view model is created so it
            // starts from these values.
            settings.Preferences = new Preferences(false, true, 4, AddressType.ROAD);
            settings.Read();
            var vm = CoreServices.Get<SettingPreferencesViewModel>();
            settings.Preferences = saved;

            Assert.False(vm.IsUsePopup);
            Assert.True(vm.IsUseSound);
            Assert.Equal(4, vm.SoundLevel);
            Assert.Equal(AddressType.ROAD, vm.PinAddressType);
        }

        [Fact]
        public void MissingPreferencesFileGivesPopupsSoundLevelThreeAndBunjiAddresses()
        {
            var settings = CoreServices.SignedIn();
            var saved = settings.Preferences;

            // With the preferences file deleted, Read falls back to popups on, sound on, level 3
            // and BUNJI addresses.
            settings.Delete("preferences.data");
            settings.Read();
            var loaded = settings.Preferences;
            settings.Preferences = saved;

            Assert.True(loaded.IsUsePopup);
            Assert.True(loaded.IsUseSound);
            Assert.Equal(3, loaded.SoundLevel);
            Assert.Equal(AddressType.BUNJI, loaded.PinAddressType);
        }

        /// <summary>
        /// CERT is replaced with true or false per test. The contents list v2 before v1, and
        /// agreeing signs v2.
        /// </summary>
        private const string InformedTerms = "{\"success\":true,\"agreements\":[{\"id\":3,\"title\":\"위치정보 약관\",\"agreementType\":\"OPTIONAL\"," +
            "\"certificationRequired\":CERT,\"agreementContents\":[{\"version\":\"v2\",\"contents\":\"새 약관\"},{\"version\":\"v1\"}]}]}";

        [Fact]
        public async Task TermsTabListsInformedTermsAndAgreeSignsTheLatestVersion()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/agreements/inform").RespondWith(InformedTerms.Replace("CERT", "false"));
            http.RespondWith("{\"success\":true}");
            var page = CoreServices.Get<SettingViewModel>();

            // Index 3 switches to the terms tab, which loads agreements/inform and selects the
            // listed agreement.
            await Ui.Run(() => page.SelectedItemIndex = 3);
            var vm = page.PrivacyTerms;
            Assert.Equal("위치정보 약관", vm.SelectedAgreement.Title);
            await Ui.Run(() => vm.AgreeCommand.Execute(true));

            http.ShouldHaveCalled("*/api/manager/v1/agreements").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"versionsToSign\":[{\"agreementId\":3,\"version\":\"v2\",\"agree\":true}]*");
            // Inform is fetched once when the tab opens and once more after signing. The selection
            // stays on agreement 3 and the certification popup, if any, is closed once.
            http.ShouldHaveCalled("*/agreements/inform").Times(2);
            Assert.Equal(1, CoreServices.Navigation.Removed);
            Assert.Equal(3, vm.SelectedAgreement.Id);
        }

        [Fact]
        public async Task AgreeingToTermsNeedingCertificationOpensItAndShowsACertificationFailure()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // With certification required, agreeing opens the Certification screen. No certificate
            // is sent back here, the server answers CERTIFICATION_REQUIRED, and the certification
            // failure message is shown.
            http.ForCallsTo("*/agreements/inform").RespondWith(InformedTerms.Replace("CERT", "true"));
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"CERTIFICATION_REQUIRED\"}}", 400);
            var page = CoreServices.Get<SettingViewModel>();
            await Ui.Run(() => page.SelectedItemIndex = 3);

            await Ui.Run(() => page.PrivacyTerms.AgreeCommand.Execute(true));

            Assert.Contains(CoreServices.Navigation.Opened, o => o.Type == ViewModelType.Certification);
            http.ShouldHaveCalled("*/api/manager/v1/agreements").WithVerb(HttpMethod.Post);
            Assert.Equal(Resources.certification_fail, CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task ASecondAgreeDoesNotResendTheFirstVerificationsCertificate()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/agreements/inform").RespondWith(InformedTerms.Replace("CERT", "true"));
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"CERTIFICATION_REQUIRED\"}}", 400);
            var page = CoreServices.Get<SettingViewModel>();
            await Ui.Run(() => page.SelectedItemIndex = 3);
            // Stands in for the certification screen: while NavigateTo runs, it sends certificate
            // C1 to the terms view model through the messenger, using its type name as the token.
            // Clearing Modal afterwards means the second agree gets no certificate.
            CoreServices.Navigation.Modal = (_, _) => WeakReferenceMessenger.Default.Send("C1", nameof(SettingPrivacyTermsViewModel));
            await Ui.Run(() => page.PrivacyTerms.AgreeCommand.Execute(true));
            CoreServices.Navigation.Modal = null;

            await Ui.Run(() => page.PrivacyTerms.AgreeCommand.Execute(true));

            // Only sign calls end in /agreements, which leaves out the inform requests. The first
            // carries certId C1 and the second must not reuse it.
            var signs = http.CallLog.Where(c => c.Request.Url.Path.EndsWith("/agreements")).ToList();
            Assert.Contains("\"certId\":\"C1\"", signs[0].RequestBody);
            Assert.DoesNotContain("C1", signs[1].RequestBody);
        }
    }
}
