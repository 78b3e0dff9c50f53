/*
 * Exercises the main window's header commands and the popups they open. Each test signs in,
 * resolves view models from CoreServices and fakes replies with HttpTest. Commands run through
 * Ui.Run. Assertions read URL, verb and body from the call log, the last alert from
 * CoreServices.Alerts, and opened or removed screens from CoreServices.Navigation. Out-of-range
 * inputs are expected to alert before any request. A server refusal carrying remainingSeconds is
 * expected to produce a message built from those seconds and to leave the popup open.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Flurl.Http.Testing;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using ObleMex.Tests.Presentation;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// The main window's header: pages, pickup delay, weather surcharge, order filtering, preemptive
    /// assignment, refresh and undo hotkeys.
    /// </summary>
    public class HeaderTests
    {
        [Fact]
        public void SelectingAMenuOpensItsPage()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();

            // Setting the property alone is expected to navigate; Single asserts that exactly one
            // page was opened.
            main.SelectedMainMenu = MainMenu.Accounting;

            Assert.Equal(ViewModelType.Accounting, CoreServices.Navigation.Opened.Single().Type);
        }

        [Fact]
        public async Task ConfirmedPickupDelayIsSentWithItsReason()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            // The popup is marked open first so the test can see the successful command close it.
            main.IsOpenPickupDelay = true;
            main.SelectedPickupDelayTime = PickupDelayTime.Impossible;
            main.SelectedPickupDelayReason = PickupDelayReason.BadWeather;

            await Ui.Run(() => main.SetPickupDelayCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/settings/pickup-delay").WithVerb(HttpMethod.Put)
                .WithRequestJson(new { pickupDelayAtInMinutes = 999, pickupDelayReason = Resources.bad_weather });
            Assert.Equal(PickupDelayTime.Impossible, main.CurrentPickupDelayTime);
            Assert.False(main.IsOpenPickupDelay);
        }

        [Fact]
        public async Task PickupDelayRefusedForNowKeepsTheCurrentDelay()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            using var http = new HttpTest();
            // The refusal carries errorCode PICKUP_DELAY_TIME_DISABLED with 120 seconds left. The
            // alert is built from that number, not from the server's own message text.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"PICKUP_DELAY_TIME_DISABLED\",\"message\":\"later\",\"remainingSeconds\":120}}");
            main.CurrentPickupDelayTime = PickupDelayTime.Minute10;
            main.IsOpenPickupDelay = true;
            main.SelectedPickupDelayTime = PickupDelayTime.Minute30;

            await Ui.Run(() => main.SetPickupDelayCommand.Execute(null));

            Assert.Equal("픽업 지연은 120초 후에 다시 설정할 수 있습니다.", CoreServices.Alerts.LastMessage);
            // On refusal the previously set delay stays current and the popup stays open for
            // another try.
            Assert.Equal(PickupDelayTime.Minute10, main.CurrentPickupDelayTime);
            Assert.True(main.IsOpenPickupDelay);
        }

        [Fact]
        public async Task ClearingPickupDelayDeletesIt()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            // Any delay other than None would do; the Delete call is expected to bring it back to
            // None.
            main.CurrentPickupDelayTime = PickupDelayTime.Minute20;

            await Ui.Run(() => main.UnsetPickupDelayCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/settings/pickup-delay").WithVerb(HttpMethod.Delete);
            Assert.Equal(PickupDelayTime.None, main.CurrentPickupDelayTime);
        }

        [Fact]
        public async Task WeatherSurchargeTurnsOnWhenAllowedAndOffAgain()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            using var http = new HttpTest();
            // Only the policy URL is filtered and it allows the surcharge; every other call,
            // including the on and off requests, gets a plain success.
            http.ForCallsTo("*/weather-extra-charge/policy").RespondWith("{\"success\":true,\"weatherExtraChargePolicy\":{\"allowed\":true}}");
            http.RespondWith("{\"success\":true}");

            // The first run checks the policy, then posts; the second run, with the flag now on,
            // is expected to send a Delete instead.
            await Ui.Run(() => main.ChangeWeatherExtraChargeCommand.Execute(null));
            Assert.True(main.IsEnabledWeatherExtraCharge);
            await Ui.Run(() => main.ChangeWeatherExtraChargeCommand.Execute(null));

            http.ShouldHaveCalled("*/weather-extra-charge/policy").WithQueryParam("partnerId", 1);
            http.ShouldHaveCalled("*/api/manager/v1/settings/weather-extra-charge").WithVerb(HttpMethod.Post).WithRequestJson(new { partnerId = 1 });
            http.ShouldHaveCalled("*/api/manager/v1/settings/weather-extra-charge").WithVerb(HttpMethod.Delete).WithRequestJson(new { partnerId = 1 });
            Assert.False(main.IsEnabledWeatherExtraCharge);
        }

        [Fact]
        public async Task WeatherSurchargeNotAllowedShowsContactNotice()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            using var http = new HttpTest();
            // Every reply, including the policy read, says not allowed, so no settings request may
            // follow.
            http.RespondWith("{\"success\":true,\"weatherExtraChargePolicy\":{\"allowed\":false}}");

            await Ui.Run(() => main.ChangeWeatherExtraChargeCommand.Execute(null));

            http.ShouldNotHaveCalled("*/api/manager/v1/settings/weather-extra-charge");
            // The notice joins two resource texts with a single newline.
            Assert.Equal($"{Resources.msg_not_allowed_weather_extra_charge}\n{Resources.msg_contact_vcc}", CoreServices.Alerts.LastMessage);
            Assert.False(main.IsEnabledWeatherExtraCharge);
        }

        [Fact]
        public async Task OrderFilteringPolicyIsOpenedEditedAndSaved()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            var vm = CoreServices.Get<OrderFilteringViewModel>();
            using var http = new HttpTest();
            // exposeInSec 125 splits into 2 minutes and 5 seconds for the form (2 × 60 + 5), and
            // is recombined into 125 in the saved body.
            http.RespondWith("{\"success\":true,\"enabled\":true,\"filterByPartner\":{\"filterOption\":\"SUBMITTED\",\"minOrdersToPresent\":5},"
                + "\"filterByRegion\":{\"blindEnabled\":false,\"delayEnabled\":true,\"exposeInSec\":125}}");

            await Ui.Run(() => main.ShowOrderFilteringCommand.Execute(null));
            var opened = CoreServices.Navigation.Opened.Single();
            // Navigation is faked, so the test passes the opened parameters to the popup view
            // model by hand.
            vm.SetParameters(opened.Parameters);
            // Only the minimum order count is edited, so the saved body must show 20 next to the
            // unchanged delay fields.
            vm.Setting.MinOrdersToPresent = 20;
            await Ui.Run(() => vm.ApplyCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/order-filtering/1/").WithVerb(HttpMethod.Get);
            Assert.Equal(ViewModelType.OrderFiltering, opened.Type);
            Assert.Equal((2, 5), (vm.Setting.ExposeInMin, vm.Setting.ExposeInSec));
            http.ShouldHaveCalled("*/api/manager/v1/order-filtering/1").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"minOrdersToPresent\":20*\"delayEnabled\":true,\"exposeInSec\":125*");
            // One removal means the popup closed after a successful save.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Theory]
        [InlineData(151, 30, "MinOrdersToPresent")]
        [InlineData(10, 31 * 60, "DelayTime")]
        public async Task OrderFilteringOutOfRangeIsRefusedBeforeTheServer(int minOrders, int delaySeconds, string field)
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<OrderFilteringViewModel>();
            using var http = new HttpTest();
            vm.Setting.IsEnabled = vm.Setting.IsDelayEnabled = true;
            vm.Setting.MinOrdersToPresent = minOrders;
            // The seconds are split the way the form holds them; for example, 1860 becomes 31
            // minutes and 0 seconds.
            vm.Setting.ExposeInMin = delaySeconds / 60;
            vm.Setting.ExposeInSec = delaySeconds % 60;

            await Ui.Run(() => vm.ApplyCommand.Execute(null));

            http.ShouldNotHaveMadeACall();
            // The alert must equal the first validation error of the named field, and the NotNull
            // check rules out both sides being null.
            Assert.Equal(vm.Setting.FirstError(field), CoreServices.Alerts.LastMessage);
            Assert.NotNull(CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task OrderFilteringChangedTooSoonStaysOpenWithTimeLeft()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<OrderFilteringViewModel>();
            using var http = new HttpTest();
            // The refusal carries NOT_YET_ABLE_TO_CHANGE_ORDER_FILTERING with 90 seconds left.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"NOT_YET_ABLE_TO_CHANGE_ORDER_FILTERING\",\"message\":\"too soon\",\"remainingSeconds\":90}}");

            await Ui.Run(() => vm.ApplyCommand.Execute(null));

            // A freshly resolved view model is disabled by default, so its body is just
            // {"enabled":false}.
            http.ShouldHaveCalled("*/order-filtering/1").WithRequestBody("{\"enabled\":false}");
            Assert.Equal("주문 필터링은 90초 후에 변경할 수 있습니다.", CoreServices.Alerts.LastMessage);
            // No removal: the popup stays open after the too-soon refusal.
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task PreemptiveAssignmentIsOpenedLoadedAndUpdated()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            var vm = CoreServices.Get<PreemptiveAssignmentViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"preemptAssignment\":{\"enabled\":true,\"duration\":5}}");

            // Not awaited, because the show command only navigates; the settings are loaded by the
            // popup's own LoadedCommand below.
            main.ShowPreemptiveAssignmentCommand.Execute(null);
            await Ui.Run(() => vm.LoadedCommand.Execute(null));
            // The one catch-all reply serves both the load and the save, so duration 5 here comes
            // from the load.
            Assert.Equal(5, vm.Setting.Duration);
            vm.Setting.Duration = 10;
            await Ui.Run(() => vm.ApplyCommand.Execute(null));

            Assert.Equal(ViewModelType.PreemptiveAssignment, CoreServices.Navigation.Opened.Single().Type);
            http.ShouldHaveCalled("*/api/manager/v1/settings/preempt-assignment").WithVerb(HttpMethod.Get).WithQueryParam("partnerId", 1);
            http.ShouldHaveCalled("*/api/manager/v1/settings/preempt-assignment").WithVerb(HttpMethod.Put)
                .WithRequestJson(new { partnerId = 1, enabled = true, duration = 10 });
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task PreemptiveDurationOutsideThreeToTwentyMinutesIsRefused()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<PreemptiveAssignmentViewModel>();
            using var http = new HttpTest();
            vm.Setting.IsEnabled = true;
            // 21 is one past the upper bound of 20, so the request must be refused before any
            // call.
            vm.Setting.Duration = 21;

            await Ui.Run(() => vm.ApplyCommand.Execute(null));

            http.ShouldNotHaveMadeACall();
            // The expected text is formatted from the Duration rule with bounds 3 and 20.
            Assert.Equal(Validation.AttributeMessage("preemptive_assignment_duration_invalid", "Duration", new object[] { 3, 20 }), CoreServices.Alerts.LastMessage);
        }
    
        [Fact]
        public async Task HotkeysRefreshThePageAndStepBackAndForthThroughItsSearches()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            var page = CoreServices.Get<MonitoringViewModel>();
            // Hotkeys act on the navigation container's current page, so the monitoring page is
            // installed there.
            CoreServices.Navigation.PageContainerViewModel = page;
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"orders\":[]}");
            page.SelectedSearchOption = MonitoringSearchOption.AgentName;

            page.SearchKeyword = "홍길동";
            // F5 searches with the first keyword (call 1) and pushes it onto the search history.
            await Ui.Run(() => main.KeyDownCommand.Execute(new KeyEventArgs { Key = Key.F5 }));
            page.SearchKeyword = "김철수";
            // A normal search with the second keyword makes call 2.
            await Ui.Run(() => page.SearchOrderCommand.Execute(null));
            // Back restores the first keyword and searches again (call 3). The mouse XButton2
            // press then steps forward to the second keyword (call 4). That gives four calls, two
            // of them with the first name.
            await Ui.Run(() => main.KeyDownCommand.Execute(new KeyEventArgs { Key = Key.Back }));
            var undone = page.SearchKeyword;
            await Ui.Run(() => main.MouseDownCommand.Execute(new MouseEventArgs { XButton2 = MouseButtonState.Pressed }));

            Assert.Equal(("홍길동", "김철수"), (undone, page.SearchKeyword));
            Assert.Equal(4, http.CallLog.Count);
            http.ShouldHaveCalled("*/v2/orders/find").WithRequestBody("*\"agentName\":{\"value\":\"홍길동\"}*").Times(2);
        }
    }
}
