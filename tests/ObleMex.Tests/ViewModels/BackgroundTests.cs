/*
 * Drives the main window's view model through its background paths. Each test signs in a session,
 * fakes every HTTP reply with Flurl's HttpTest, and asserts on shared CoreServices state. The push
 * tests call OpenMainAsync first, which stubs the pubnub, preemptive-policy and catch-all replies
 * before LoadedCommand runs. They then feed JSON payloads through PushReceiver.Deliver on the UI
 * runner via Push. UsePopups swaps in test preferences, and Dispose closes the main view model,
 * clears analytics and restores those preferences. Polling, the header clock, server errors and
 * analytics use the same shared services without going through a push.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Background work of the main window: push notifications (B2), polling (B3), the header clock (B4),
    /// sign-in errors (B6) and analytics (B7).
    /// </summary>
    public class BackgroundTests : IDisposable
    {
        /// <summary>
        /// Main view model opened by OpenMainAsync, kept so Dispose can close it; it stays null in
        /// tests that never open it, such as the polling test.
        /// </summary>
        private MainViewModel _main;
        /// <summary>
        /// Preferences in force before UsePopups first replaced them; null means the test changed
        /// nothing and Dispose has nothing to put back.
        /// </summary>
        private Preferences _savedPreferences;

        public void Dispose()
        {
            // The null-conditional call lets tests that never opened the main view model skip the
            // closing command.
            _main?.ClosingCommand.Execute(null);
            // The analytics service is shared across tests, so a view recorded here would
            // otherwise still be CurrentView in the next test.
            CoreServices.Get<IAnalyticsService>().Cleanup();
            // Restores the preferences captured by the first UsePopups call, undoing every later
            // swap in one step.
            if (_savedPreferences != null) CoreServices.Get<IUserSettingsService>().Preferences = _savedPreferences;
        }

        private async Task<MainViewModel> OpenMainAsync(HttpTest http)
        {
            // Cleared before loading as well, so the main view model starts from an analytics
            // service with nothing recorded.
            CoreServices.Get<IAnalyticsService>().Cleanup();
            // The load fetches pubnub subscription details; this reply supplies a channel and keys
            // so the main view model can subscribe before any push is delivered.
            http.ForCallsTo("*/partners/pubnub").RespondWith("{\"success\":true,\"pubnub\":{\"channel\":\"partner-1\",\"subscribeKey\":\"sub\",\"cipherKey\":\"key\"}}");
            // The preemptive policy starts disallowed, so a true
            // IsAllowedPreemptiveAssignmentPolicy later can only come from a push.
            http.ForCallsTo("*/preempt-assignment/policy*").RespondWith("{\"success\":true,\"data\":{\"allowed\":false}}");
            // Unfiltered success reply for every call that no URL-filtered setup matches,
            // including those a test registered before calling this helper.
            http.RespondWith("{\"success\":true}");
            _main = CoreServices.Get<MainViewModel>();
            // Awaiting the load on the UI runner means the pubnub fetch and subscription are
            // finished before the test pushes anything.
            await Ui.Run(() => _main.LoadedCommand.Execute(null));
            return _main;
        }

        private void UsePopups(bool on)
        {
            var settings = CoreServices.Get<IUserSettingsService>();
            // ??= keeps the very first preferences even when a test calls UsePopups more than
            // once.
            _savedPreferences ??= settings.Preferences;
            // Only the first constructor argument follows the popup flag; the other three are held
            // fixed for every test.
            settings.Preferences = new Preferences(on, true, 3, AddressType.BUNJI);
        }

        /// <summary>
        /// The message argument is spliced in as raw JSON, so the default "null" yields a JSON null
        /// message. For example, Push("OrderCreated") delivers
        /// {"eventType":"OrderCreated","transactionId":"t","message":null}. Callers pass object
        /// text for events that carry data.
        /// </summary>
        private static Task Push(string eventType, string message = "null") => Ui.Run(() =>
            PushReceiver.Deliver(CoreServices.Get<INotificationService>(), $"{{\"eventType\":\"{eventType}\",\"transactionId\":\"t\",\"message\":{message}}}"));

        [Fact]
        public async Task MainSubscribesAfterFetchingPubnubAndWeatherPushesTurnTheHeaderFlag()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var main = await OpenMainAsync(http);

            await Push("WeatherExtraChargeOn");
            // The flag is read between the two pushes because the Off push flips it back before
            // the final assertions.
            var on = main.IsEnabledWeatherExtraCharge;
            await Push("WeatherExtraChargeOff");

            http.ShouldHaveCalled("*/api/manager/v1/partners/pubnub").WithVerb(HttpMethod.Get);
            Assert.True(on);
            Assert.False(main.IsEnabledWeatherExtraCharge);
        }

        [Fact]
        public async Task PickupDelayPushSetsTheHeaderDelayAndItsUnsetClearsIt()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var main = await OpenMainAsync(http);

            // 999 minutes is expected to map to PickupDelayTime.Impossible. The reason travels as
            // its localized description and is expected back as the BadWeather enum value.
            await Push("PartnerPickupDelaySet", $"{{\"pickupDelayAtInMinutes\":999,\"pickupDelayReason\":\"{PickupDelayReason.BadWeather.GetLocalizedDescription()}\"}}");
            Assert.Equal(PickupDelayTime.Impossible, main.CurrentPickupDelayTime);
            Assert.Equal(PickupDelayReason.BadWeather, main.CurrentPickupDelayReason);
            await Push("PartnerPickupDelayUnset");

            // The unset push clears the current delay and also resets the selector to ten minutes,
            // so the next popup opens on that value.
            Assert.Equal(PickupDelayTime.None, main.CurrentPickupDelayTime);
            Assert.Equal(PickupDelayTime.Minute10, main.SelectedPickupDelayTime);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task NewOrderPushShowsAToastOnlyWithPopupsOn(bool popups)
        {
            CoreServices.SignedIn();
            UsePopups(popups);
            using var http = new HttpTest();
            var main = await OpenMainAsync(http);

            await Push("OrderCreated");

            // With popups off, the toast is expected to stay unshown with a null message rather
            // than carrying the new-order text.
            Assert.Equal(popups, main.Toast.IsPopup);
            Assert.Equal(popups ? Resources.notification_new_order : null, main.Toast.Message);
        }

        [Theory]
        [InlineData("PartnerPendingOccurred", ToastLevel.Warn, 4)]
        [InlineData("McashChangedDueToEnforcedAssignment", ToastLevel.Info, 3)]
        public async Task EnforcedAssignmentCashPushToastsPendingAsWarningAndDeductionAsInfo(string eventType, ToastLevel level, int seconds)
        {
            CoreServices.SignedIn();
            UsePopups(true);
            using var http = new HttpTest();
            var main = await OpenMainAsync(http);

            // Both inline cases deliver the same payload, so only the event type decides the level
            // and duration: pending gives Warn for 4 seconds, deduction gives Info for 3 seconds.
            await Push(eventType, "{\"agentName\":\"홍길동\",\"storeName\":\"예시식당\",\"pendingAmount\":3000,\"orderNumber\":\"N-1\"}");

            Assert.Equal(level, main.Toast.Level);
            Assert.Equal(TimeSpan.FromSeconds(seconds), main.Toast.Duration);
            Assert.Contains("홍길동", main.Toast.Message);
        }

        [Fact]
        public async Task McashPushReloadsTheHeaderBalance()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // Two replies are queued. The load takes the first (1000) and the reload triggered by
            // the push takes the second (5000 with 700 pending). Seeing 5000 therefore proves the
            // push caused a second fetch.
            http.ForCallsTo("*/api/manager/v1/mcash").RespondWith("{\"success\":true,\"mcashAmount\":{\"amount\":1000}}")
                .RespondWith("{\"success\":true,\"mcashAmount\":{\"amount\":5000},\"pendingMcashAmount\":{\"amount\":700}}");
            var main = await OpenMainAsync(http);

            await Push("McashEventDetected");

            Assert.Equal(5000, main.McashBalance);
            Assert.Equal(700, main.McashPendingAmount);
        }

        [Fact]
        public async Task OverloadPushReloadsTheAwaitingBadge()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // Same two-reply queue: the load reads a count of 1, and only the reload triggered by
            // the push can produce 4.
            http.ForCallsTo("*/overload-requests/awaiting-count").RespondWith("{\"success\":true,\"count\":1}")
                .RespondWith("{\"success\":true,\"count\":4}");
            var main = await OpenMainAsync(http);

            await Push("OverloadStatusChanged");

            Assert.Equal(4, main.OverloadAwaitingCount);
        }

        [Fact]
        public async Task NewSchedulerPushAsksAndOpensTheSchedulers()
        {
            CoreServices.SignedIn();
            UsePopups(true);
            using var http = new HttpTest();
            await OpenMainAsync(http);

            // With status REQUESTED, the push is expected to show the requested-adjustment guide
            // and open the schedulers page.
            await Push("McashAdjustmentSchedulerCreated", "{\"mcashAdjustmentName\":\"주간 정산\",\"mcashAdjustmentStatus\":\"REQUESTED\"}");

            Assert.Equal(Resources.mcash_adjustment_requested_guide, CoreServices.Alerts.LastMessage);
            Assert.Contains(CoreServices.Navigation.Opened, o => o.Type == ViewModelType.McashAdjustmentSchedulers);
        }

        [Fact]
        public async Task SchedulerAnswerPushShowsTheAgentsDecision()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            await OpenMainAsync(http);

            // A DECLINED status is expected to fill the acceptance-result text with the decline
            // word and include the adjustment's name.
            await Push("McashAdjustmentSchedulerAcceptance", "{\"mcashAdjustmentName\":\"주간 정산\",\"mcashAdjustmentStatus\":\"DECLINED\",\"mcashAdjustmentSenderName\":\"김기사\"}");

            Assert.Contains(string.Format(Resources.mcash_adjustment_acceptance_result, Resources.decline), CoreServices.Alerts.LastMessage);
            Assert.Contains("주간 정산", CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task PreemptivePolicyPushSetsThePolicyAndReloadsTheSetting()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The "?*" pattern matches only the settings read with a query string, not the policy
            // URL stubbed in OpenMainAsync.
            http.ForCallsTo("*/settings/preempt-assignment?*").RespondWith("{\"success\":true,\"preemptAssignment\":{\"enabled\":true}}");
            var main = await OpenMainAsync(http);

            // The push's allowed flag sets the policy directly; the enabled flag can only come
            // from the settings reload stubbed above.
            await Push("PreemptiveAssignmentPolicyChanged", "{\"allowed\":true}");

            http.ShouldHaveCalled("*/settings/preempt-assignment?*").WithQueryParam("partnerId", 1);
            Assert.True(main.IsAllowedPreemptiveAssignmentPolicy);
            Assert.True(main.IsEnabledPreemptiveAssignment);
        }

        [Fact]
        public async Task WeatherPolicyPushReloadsThePolicyOfTheWeatherSurchargePage()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/weather-extra-charge/policy*").RespondWith("{\"success\":true,\"weatherExtraChargePolicy\":{\"allowed\":true}}");
            await OpenMainAsync(http);
            // The page is resolved without being shown, so the push must reach it through the
            // shared container.
            var page = CoreServices.Get<ExtraChargeWeatherViewModel>();

            await Push("WeatherExtraChargePolicy");

            http.ShouldHaveCalled("*/settings/weather-extra-charge/policy*").WithQueryParam("partnerId", 1);
            Assert.True(page.Allowed);
        }

        [Fact]
        public async Task PollingRunsItsActionEachIntervalUntilRemoved()
        {
            // Runs without signing in or HTTP; only the polling service is exercised.
            var polling = CoreServices.Get<IPollingService>();
            var ticks = 0;
            // Interlocked is used because the action runs off the test thread while the loop below
            // reads the counter.
            var module = polling.AddPolling(() => Interlocked.Increment(ref ticks));
            module.Interval = TimeSpan.FromMilliseconds(20);

            module.Start();
            // Waits at most 100 × 20 ms, about two seconds, for at least two ticks, leaving the
            // loop early once they arrive.
            for (var i = 0; i < 100 && ticks < 2; i++) await Task.Delay(20);
            polling.RemovePolling(module);
            // Gives a tick already in flight 60 ms to finish before the count is taken as the
            // post-removal baseline.
            await Task.Delay(60);
            var afterRemoval = ticks;
            // Another 100 ms, five intervals, during which the count must not move if removal
            // really stopped the module.
            await Task.Delay(100);

            Assert.True(afterRemoval >= 2);
            Assert.Equal(afterRemoval, ticks);
            Assert.False(module.IsPolling);
            Assert.DoesNotContain(module, polling.Pollings);
        }

        [Fact]
        public async Task HeaderClockStartsFromTheServerTimeOfTheLastReply()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var serverTime = DateTime.UtcNow.AddHours(2);
            // The first queued reply carries a Date header two hours ahead in RFC 1123 form ("R").
            // GetMcashAsync consumes it before the main window opens.
            http.RespondWith("{\"success\":true}", headers: new { Date = serverTime.ToString("R") });
            await CoreServices.Get<IPartnerService>().GetMcashAsync();
            // Later calls get a reply dated now, yet the clock is expected to start from the
            // shifted time, within five seconds, once converted to local time.
            http.RespondWith("{\"success\":true}", headers: new { Date = DateTime.UtcNow.ToString("R") });

            var main = await OpenMainAsync(http);

            Assert.InRange((main.InitialTime.Value - serverTime.ToLocalTime()).TotalSeconds, -5, 5);
        }

        [Fact]
        public async Task UnauthorizedReplyShowsTheSignInMessageAndLogsOut()
        {
            var settings = CoreServices.SignedIn();
            using var http = new HttpTest();
            var main = await OpenMainAsync(http);
            // A sign-in screen left loaded by an earlier test would also answer the message.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Only order filtering answers 401, so the unauthorized path starts from that one
            // command.
            http.ForCallsTo("*/order-filtering/*").RespondWith("{\"success\":false}", 401);

            await Ui.Run(() => main.ShowOrderFilteringCommand.Execute(null));
            // Pushed after the logout; the flag is expected to stay false, so weather pushes no
            // longer change the header.
            await Push("WeatherExtraChargeOn");

            Assert.Equal(Resources.invalid_authority, CoreServices.Alerts.LastMessage);
            Assert.Equal(ViewModelType.Login, CoreServices.Navigation.Opened[CoreServices.Navigation.Opened.Count - 1].Type);
            Assert.False(settings.HasToken);
            Assert.False(main.IsEnabledWeatherExtraCharge);
        }

        [Fact]
        public async Task OtherServerErrorsShowTheirTextAndKeepTheSession()
        {
            var settings = CoreServices.SignedIn();
            using var http = new HttpTest();
            var main = await OpenMainAsync(http);
            // A 503 carrying a message: its text should reach the alert while the token and the
            // current screen stay untouched.
            http.ForCallsTo("*/order-filtering/*").RespondWith("{\"success\":false,\"message\":\"서버 점검 중\"}", 503);

            await Ui.Run(() => main.ShowOrderFilteringCommand.Execute(null));

            Assert.Contains("서버 점검 중", CoreServices.Alerts.LastMessage);
            Assert.DoesNotContain(CoreServices.Navigation.Opened, o => o.Type == ViewModelType.Login);
            Assert.True(settings.HasToken);
        }

        [Fact]
        public async Task AnalyticsFollowsShownViewsUntilLogout()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            await OpenMainAsync(http);
            var analytics = CoreServices.Get<IAnalyticsService>();

            // A view message records the element's type name as CurrentView.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendViewMessage(new FrameworkElement()));
            var shown = analytics.CurrentView;
            // LogOut is sent on the MainViewModel channel token; after it, the next view message
            // is expected to leave CurrentView null.
            WeakReferenceMessenger.Default.Send(ViewModelMessage.LogOut, nameof(MainViewModel));
            WeakReferenceMessenger.Default.Send(new AnalyticsSendViewMessage(new FrameworkElement()));

            Assert.Equal(nameof(FrameworkElement), shown);
            Assert.Null(analytics.CurrentView);
        }
    }
}
