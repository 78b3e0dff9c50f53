/*
 * Tests sign-in, saved-token sign-in, password changes, terms agreement, certification
 * registration and logout. The view models come from the CoreServices container, and a Flurl
 * HttpTest fakes every HTTP reply. Each test first calls CoreServices.SignedIn and queues JSON
 * replies: URL-specific ones through ForCallsTo, and an unfiltered RespondWith for any other call.
 * Most tests then run a command through Ui.Run and check the calls made, the settings token, the
 * last alert and what CoreServices.Navigation opened or removed. LoadedMainAsync adds its own
 * replies to the test's HttpTest and is shared by the tests that need a loaded main view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model.TermsOfUse;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Sign-in and session, from the view models as the container makes them.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public async Task SignInOpensMain()
        {
            // SignedIn returns the settings object that the assertions later read the token from.
            var settings = CoreServices.SignedIn();
            var vm = CoreServices.Get<LoginViewModel>();
            using var http = new HttpTest();
            // Flurl matches each pattern against the whole URL with * as a wildcard, so this reply
            // goes only to URLs ending in /oauth/token.
            http.ForCallsTo("*/oauth/token").RespondWith("{\"access_token\":\"a1\",\"refresh_token\":\"r1\",\"expires_in\":3600}");
            // A PARTNER account with a partner id is the shape these tests expect to lead to the
            // main window.
            http.ForCallsTo("*/accounts").RespondWith("{\"success\":true,\"managerType\":\"PARTNER\",\"partner\":{\"id\":1}}");
            // Any other call, such as the agreements/login call checked below, gets a bare success
            // reply.
            http.RespondWith("{\"success\":true}");
            vm.UserId = "manager";
            vm.Password = "secret";

            // The assertions below rely on the token request, the account lookup and the
            // navigation having happened by the time the awaited Ui.Run completes.
            await Ui.Run(() => vm.LoginCommand.Execute(null));

            // The password grant is form-encoded and carries the user id and password typed into
            // the view model, in that order.
            http.ShouldHaveCalled("*/oauth/token").WithVerb(HttpMethod.Post).WithRequestBody("grant_type=password&username=manager&password=secret");
            http.ShouldHaveCalled("*/api/manager/v1/agreements/login");
            // The access token from the reply ends up in the settings, and IsValidToken is true
            // for it.
            Assert.Equal(("a1", true), (settings.Token.AccessToken, settings.IsValidToken));
            Assert.Contains(CoreServices.Navigation.Opened, o => o.Type == ViewModelType.Main);
        }

        [Fact]
        public async Task AdminWithoutPartnerSignsInAndStaysInMain()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<LoginViewModel>();
            using var http = new HttpTest();
            http.ForCallsTo("*/oauth/token").RespondWith("{\"access_token\":\"a1\",\"refresh_token\":\"r1\",\"expires_in\":3600}");
            // An ADMIN account carries adminUser instead of partner, so there is no partner id.
            http.ForCallsTo("*/accounts").RespondWith("{\"success\":true,\"managerType\":\"ADMIN\",\"adminUser\":{\"id\":7}}");
            http.RespondWith("{\"success\":true}");
            vm.UserId = "admin";
            vm.Password = "secret";
            await Ui.Run(() => vm.LoginCommand.Execute(null));
            // LoadedMainAsync also asserts that the Setting page was the last one opened.
            var main = await LoadedMainAsync(http);

            await Ui.Run(() => main.ChangeWeatherExtraChargeCommand.Execute(null));

            // No Login page is opened, so an account without a partner still keeps its session.
            Assert.DoesNotContain(CoreServices.Navigation.Opened, o => o.Type == ViewModelType.Login);
            // No push-channel lookup is made for an account without a partner.
            http.ShouldNotHaveCalled("*/partners/pubnub");
            http.ShouldNotHaveCalled("*weather*");
            // The weather change is refused without any weather request; StartsWith allows more
            // text after the resource message.
            Assert.StartsWith(Resources.msg_not_allowed_weather_extra_charge, CoreServices.Alerts.LastMessage);
            main.ClosingCommand.Execute(new CancelEventArgs());
        }

        [Fact]
        public async Task WrongPasswordShowsTheSignInErrorAndDoesNotOpenMain()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<LoginViewModel>();
            using var http = new HttpTest();
            // Every call gets this 400 reply with PASSWORD_INCORRECT.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"PASSWORD_INCORRECT\",\"message\":\"bad\"}}", 400);
            vm.UserId = "manager";
            vm.Password = "wrong";

            await Ui.Run(() => vm.LoginCommand.Execute(null));

            // The alert shows the app's own sign-in error text, not the server's message.
            Assert.Equal(Resources.msg_error_login, CoreServices.Alerts.LastMessage);
            // Nothing is opened when sign-in fails.
            Assert.Empty(CoreServices.Navigation.Opened);
        }

        [Fact]
        public async Task SavedTokenSignsInWithRefreshGrantOnLoad()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<LoginViewModel>();
            using var http = new HttpTest();
            http.ForCallsTo("*/oauth/token").RespondWith("{\"access_token\":\"a2\",\"refresh_token\":\"r2\",\"expires_in\":3600}");
            http.ForCallsTo("*/accounts").RespondWith("{\"success\":true,\"managerType\":\"PARTNER\",\"partner\":{\"id\":1}}");
            http.RespondWith("{\"success\":true}");

            // LoadedCommand signs in from the saved token, with no user id or password set.
            await Ui.Run(() => vm.LoadedCommand.Execute(null));

            // The test expects the refresh grant to use the refresh token that SignedIn left in
            // settings, here the value refresh.
            http.ShouldHaveCalled("*/oauth/token").WithRequestBody("grant_type=refresh_token&refresh_token=refresh");
            // Saved-token sign-in looks the account up through accounts/info.
            http.ShouldHaveCalled("*/api/manager/v1/accounts/info");
            Assert.Contains(CoreServices.Navigation.Opened, o => o.Type == ViewModelType.Main);
            vm.ClosedCommand.Execute(null);
        }

        [Fact]
        public async Task RejectedSavedTokenIsDeletedWithInvalidAuthorityMessage()
        {
            var settings = CoreServices.SignedIn();
            var vm = CoreServices.Get<LoginViewModel>();
            using var http = new HttpTest();
            // This 400 reply with INVALID_TOKEN answers every call, the refresh grant included.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"INVALID_TOKEN\",\"message\":\"expired\"}}", 400);

            await Ui.Run(() => vm.LoadedCommand.Execute(null));

            Assert.Equal(Resources.invalid_authority, CoreServices.Alerts.LastMessage);
            // The rejected token is removed from settings.
            Assert.False(settings.HasToken);
            Assert.Empty(CoreServices.Navigation.Opened);
            vm.ClosedCommand.Execute(null);
        }

        [Fact]
        public async Task ForcedPasswordChangePostsBothPasswordsAndCloses()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ChangePasswordViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            vm.CurrentPassword = "old-secret";
            // The chained assignment gives the new password and its confirmation the same value,
            // so a mismatch plays no part in this test.
            vm.NewPassword = vm.ConfirmNewPassword = "new-secret-1";

            await Ui.Run(() => vm.ChangePasswordCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/accounts/change-password").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"currentPassword\":\"old-secret\",\"newPassword\":\"new-secret-1\"*");
            Assert.Equal(Resources.msg_success_change_password, CoreServices.Alerts.LastMessage);
            // Removed counts pages taken off the navigation; the single removal is the password
            // dialog closing itself.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task ShortNewPasswordIsRefusedBeforeTheServer()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ChangePasswordViewModel>();
            using var http = new HttpTest();
            vm.CurrentPassword = "old-secret";
            // Five characters with a matching confirmation fail the length check, while the
            // twelve-character value used elsewhere passes it.
            vm.NewPassword = vm.ConfirmNewPassword = "short";

            await Ui.Run(() => vm.ChangePasswordCommand.Execute(null));

            // No HTTP call is made at all, so the length rule is enforced on the client.
            http.ShouldNotHaveMadeACall();
            Assert.Equal(Resources.msg_too_short_password, CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task AgreeingToAllPendingTermsSignsEachVersion()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<PrivacyAndTermsViewModel>();
            // There are two pending terms: id 3, version v2, is required, and id 4, version v1, is
            // optional.
            vm.SetParameters(new List<Agreement> { new Agreement { Id = 3, Version = "v2", IsRequired = true }, new Agreement { Id = 4, Version = "v1" } });
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            vm.IsAgreeAll = true;
            // IsAgreeAll is set before the click command runs, so the command sees the new state;
            // the posted body shows that both terms end up agreed.
            vm.AgreeAllClickCommand.Execute(null);

            // With the required term checked, Agree becomes available.
            Assert.True(vm.AgreeCommand.CanExecute(null));
            await Ui.Run(() => vm.AgreeCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/agreements").WithVerb(HttpMethod.Post)
                .WithRequestBody("*{\"agreementId\":3,\"version\":\"v2\",\"agree\":true},{\"agreementId\":4,\"version\":\"v1\",\"agree\":true}*");
            // The terms page removes itself once after signing.
            Assert.Equal(1, CoreServices.Navigation.Removed);
            var closeAfterSign = new CancelEventArgs();
            vm.ClosingCommand.Execute(closeAfterSign);
            // Once the terms are signed, closing the window is no longer cancelled.
            Assert.False(closeAfterSign.Cancel);
        }

        [Fact]
        public void RequiredTermMustBeCheckedBeforeAgreeingOrClosing()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<PrivacyAndTermsViewModel>();
            vm.SetParameters(new List<Agreement> { new Agreement { Id = 3, Version = "v2", IsRequired = true }, new Agreement { Id = 4, Version = "v1" } });
            // Only the optional term at index 1 is checked, so the required term at index 0 stays
            // unchecked.
            vm.Agreements[1].IsChecked = true;
            vm.AgreeEachClickCommand.Execute(null);

            Assert.False(vm.AgreeCommand.CanExecute(null));
            // While a required term is unchecked, neither agreeing nor closing is possible.
            Assert.False(vm.CloseCommand.CanExecute(null));
            var frameClose = new CancelEventArgs();
            vm.ClosingCommand.Execute(frameClose);
            // Closing the window itself is cancelled too, so a required term cannot be skipped by
            // shutting the frame.
            Assert.True(frameClose.Cancel);
        }

        [Fact]
        public async Task ClosingOptionalTermsDeclinesThem()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<PrivacyAndTermsViewModel>();
            vm.SetParameters(new List<Agreement> { new Agreement { Id = 4, Version = "v1" } });
            // The optional term is checked, yet closing still declines it.
            vm.Agreements[0].IsChecked = true;
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");

            await Ui.Run(() => vm.CloseCommand.Execute(null));

            // Close posts agree false for the term, whatever its check box says.
            http.ShouldHaveCalled("*/api/manager/v1/agreements").WithRequestBody("*{\"agreementId\":4,\"version\":\"v1\",\"agree\":false}*");
        }

        [Fact]
        public async Task CertificationResultIsRegisteredAndItsIdReturned()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The certId of the reply becomes the result's Data.
            http.RespondWith("{\"success\":true,\"certId\":\"C-9\"}");

            // The service is called directly, with no view model in between.
            var res = await CoreServices.Get<IPartnerService>().UpdateCertificationAsync("num-1", "rec-1");

            http.ShouldHaveCalled("*/api/manager/v1/accounts/update-certification").WithVerb(HttpMethod.Post)
                .WithRequestBody("{\"certNum\":\"num-1\",\"recCert\":\"rec-1\"}");
            Assert.Equal("C-9", res.Data);
        }

        [Fact]
        public async Task LogoutFromSettingsEndsTheSessionAndOpensLogin()
        {
            var settings = CoreServices.SignedIn();
            using var http = new HttpTest();
            var main = await LoadedMainAsync(http);

            // LogoutCommand is not run through Ui.Run; its effects are already visible when
            // Execute returns.
            CoreServices.Get<SettingInformationViewModel>().LogoutCommand.Execute(null);

            // Logout deletes the saved token, and Login becomes the latest page opened.
            Assert.False(settings.HasToken);
            Assert.Equal(ViewModelType.Login, CoreServices.Navigation.Opened.Last().Type);
            // Keeps main reachable up to this point, so the garbage collector cannot reclaim it
            // during logout even though the test never reads it again.
            GC.KeepAlive(main);
        }

        [Fact]
        public async Task ChangingMyPasswordLogsOut()
        {
            var settings = CoreServices.SignedIn();
            using var http = new HttpTest();
            var main = await LoadedMainAsync(http);
            var vm = CoreServices.Get<SettingInformationViewModel>();
            vm.CurrentPassword = "old-secret";
            vm.NewPassword = vm.ConfirmNewPassword = "new-secret-1";

            await Ui.Run(() => vm.ChangePasswordCommand.Execute(null));

            // A successful change posts the new password and then logs out like the logout command
            // does.
            http.ShouldHaveCalled("*/accounts/change-password").WithRequestBody("*\"newPassword\":\"new-secret-1\"*");
            Assert.Equal(ViewModelType.Login, CoreServices.Navigation.Opened.Last().Type);
            Assert.False(settings.HasToken);
            GC.KeepAlive(main);
        }

        [Fact]
        public async Task RejectedPasswordChangeShowsServerTextAndStaysSignedIn()
        {
            var settings = CoreServices.SignedIn();
            var vm = CoreServices.Get<SettingInformationViewModel>();
            using var http = new HttpTest();
            // PASSWORD_EQUAL_TO_OLD_ONE comes back together with a server message.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"PASSWORD_EQUAL_TO_OLD_ONE\",\"message\":\"same as before\"}}", 400);
            vm.CurrentPassword = "old-secret";
            vm.NewPassword = vm.ConfirmNewPassword = "old-secret";

            await Ui.Run(() => vm.ChangePasswordCommand.Execute(null));

            // Unlike sign-in errors, this alert shows the server's message as it came.
            Assert.Equal("same as before", CoreServices.Alerts.LastMessage);
            // The token stays, so a refused change does not log out.
            Assert.True(settings.HasToken);
            // The new password field is cleared after the refusal.
            Assert.Null(vm.NewPassword);
        }

        /// <summary>
        /// The main window loaded for a partner as after sign-in (no push, no preemptive policy).
        /// </summary>
        private static async Task<MainViewModel> LoadedMainAsync(HttpTest http)
        {
            CoreServices.Get<IAnalyticsService>().Cleanup();
            // A failed push-channel reply means main loads without push.
            http.ForCallsTo("*/partners/pubnub").RespondWith("{\"success\":false}");
            http.ForCallsTo("*/preempt-assignment/policy").RespondWith("{\"success\":true,\"data\":{\"allowed\":false}}");
            http.RespondWith("{\"success\":true}");
            var main = CoreServices.Get<MainViewModel>();
            await Ui.Run(() => main.LoadedCommand.Execute(null));
            // Loading main ends with the Setting page opened last, and the callers take this as
            // the loaded state.
            Assert.Equal(ViewModelType.Setting, CoreServices.Navigation.Opened.Last().Type);
            return main;
        }
    }
}
