/*
 * Drives the order detail view model and the popups it opens, destination change and delivery
 * guide, against Flurl's HttpTest, which answers requests with canned JSON and records them for
 * the ShouldHaveCalled checks. Each test first signs in through CoreServices, which also clears
 * the recording alert and navigation services. The view models come from the shared container and
 * report through those recorders, so alerts and opened screens are read back from
 * CoreServices.Alerts and Navigation. OpenedDetail sets up the answers for opening order 401 and
 * leaves the later requests to each test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Flurl.Http.Testing;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Order detail and its popups.
    /// </summary>
    public class OrderDetailTests
    {
        /// <summary>
        /// monitoringPartnerId defaults to 1, the partner SignedIn uses, which makes the order
        /// editable, and another id gives the read-only case. A regionalPolicy, when given, comes
        /// back as the order's fixed pricing policy name. With reloadFails a 500 is queued after
        /// the successful detail, so opening works and the next detail load fails.
        /// </summary>
        private static async Task<OrderDetailViewModel> OpenedDetail(HttpTest http, long monitoringPartnerId = 1, string regionalPolicy = null, bool reloadFails = false)
        {
            // Delivery class B is what the plan list below turns into a plan name; the notes and
            // company name are the server's values that the edit tests change.
            var detail = http.ForCallsTo("*/orders/401/detail").RespondWith("{\"success\":true,\"order\":{\"id\":401,\"orderNumber\":\"N-401\"," +
                $"\"status\":\"ASSIGNED\",\"monitoringPartnerId\":{monitoringPartnerId},\"deliveryClass\":\"B\",\"notes\":\"문 앞\",\"dest\":{{\"companyName\":\"옛 상호\"}}}}}}");
            if (reloadFails) detail.RespondWith("", 500);
            http.ForCallsTo("*/orders/401/regional-fixed-pricing-policy-info").RespondWith(regionalPolicy == null ? "{\"success\":true}"
                : $"{{\"success\":true,\"regionalFixedPricingPolicyOrderInfo\":{{\"pricingPolicyName\":\"{regionalPolicy}\"}}}}");
            // Of the two plans, B matches the order's class, so the plan name comes from the
            // second entry.
            http.ForCallsTo("*/orders/pricing-plan").RespondWith("{\"success\":true,\"pricingPlanDtoList\":[" +
                "{\"deliveryClassId\":\"A\",\"deliveryClassName\":\"기본\"},{\"deliveryClassId\":\"B\",\"deliveryClassName\":\"프리미엄\"}]}");
            // The trailing wildcard matches whatever follows the path, such as a query string; the
            // one payment of 1000 is what the first test reads back.
            http.ForCallsTo("*/orders/401/pay-history-append-result*").RespondWith("{\"success\":true,\"history\":[" +
                "{\"id\":1,\"paymentStatus\":\"APPROVED\",\"value\":{\"amount\":1000}}]}");
            var vm = CoreServices.Get<OrderDetailViewModel>();
            // The order id is passed as a long, and the view model returned here already holds the
            // loaded order.
            await Ui.Run(() => vm.SetParameters(401L));
            return vm;
        }

        [Fact]
        public async Task OpeningDetailLoadsOrderPricingPlanAndPayments()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();

            var vm = await OpenedDetail(http);

            http.ShouldHaveCalled("*/api/manager/v1/orders/401/detail").WithVerb(HttpMethod.Get);
            Assert.Equal("N-401", vm.Order.Number);
            Assert.Equal("프리미엄", vm.PricingPlanName);
            Assert.Equal(1000, vm.PaymentHistoryList.Single().Amount);
            // The order's monitoring partner is the signed-in partner, so editing and all fees are
            // open to it.
            Assert.True(vm.CanEdit && vm.CanAccessAllFees);
            Assert.False(vm.IsLoading);
        }

        [Fact]
        public async Task ClosingADetailThatFailedToLoadSendsNoRefresh()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // An unfiltered RespondWith answers every request, here with the 404 error body, so
            // the opening load fails.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"ORDER_NOT_FOUND\",\"message\":\"none\"}}", 404);
            var vm = CoreServices.Get<OrderDetailViewModel>();
            await Ui.Run(() => vm.SetParameters(401L));

            // Closing must cope with an order that never loaded; it stays null.
            vm.ClosedCommand.Execute(null);

            Assert.Null(vm.Order);
        }

        [Fact]
        public async Task RegionalFixedPricingPolicyNamesThePlan()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();

            var vm = await OpenedDetail(http, regionalPolicy: "강남 고정요금");

            Assert.Equal("강남 고정요금", vm.PricingPlanName);
            // A regional policy names the plan by itself, so the plan list is never fetched.
            http.ShouldNotHaveCalled("*/orders/pricing-plan");
        }

        [Fact]
        public async Task OrderOfAnotherPartnerCannotBeEdited()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();

            var vm = await OpenedDetail(http, monitoringPartnerId: 2);

            // With monitoring partner 2 the order belongs to another partner, so both edit
            // commands are disabled along with CanEdit.
            Assert.False(vm.CanEdit);
            Assert.False(vm.UpdateNotesCommand.CanExecute(null));
            Assert.False(vm.UpdateDestAddressCommand.CanExecute(null));
        }

        [Fact]
        public async Task EditedNotesArePutAsTheManagerAndDetailReloads()
        {
            var settings = CoreServices.SignedIn();
            // The manager's user id is set because the update is sent with it in the Requested-By
            // header.
            settings.User = new UserInfo(ManagerType.PARTNER, null, null, new Partner { Id = 1, User = new User { UserId = "manager1" } });
            using var http = new HttpTest();
            var vm = await OpenedDetail(http);
            http.ForCallsTo("*/orders/update-order").RespondWith("{\"success\":true}");
            // The edit is made on the loaded order itself, and the command sends it from there.
            vm.Order.Notes = "벨 누르지 마세요";

            await Ui.Run(() => vm.UpdateNotesCommand.Execute(null));

            // The changed field goes in the body wrapped in a value object, next to the order id.
            http.ShouldHaveCalled("*/api/manager/v1/orders/update-order").WithVerb(HttpMethod.Put).WithHeader("Requested-By", "manager1")
                .WithRequestBody("*\"notes\":{\"value\":\"벨 누르지 마세요\"}*").WithRequestBody("*\"orderId\":401*");
            // The second detail call is the reload after the update; it brings back the server's
            // notes and replaces the local edit.
            http.ShouldHaveCalled("*/orders/401/detail").Times(2);
            Assert.Equal("문 앞", vm.Order.Notes);
        }

        [Fact]
        public async Task EditedDestCompanyNameIsPut()
        {
            var settings = CoreServices.SignedIn();
            settings.User = new UserInfo(ManagerType.PARTNER, null, null, new Partner { Id = 1, User = new User { UserId = "manager1" } });
            using var http = new HttpTest();
            var vm = await OpenedDetail(http);
            http.ForCallsTo("*/orders/update-order").RespondWith("{\"success\":true}");
            vm.Order.DestLocation.CompanyName = "새 상호";

            await Ui.Run(() => vm.UpdateDestCompanyNameCommand.Execute(null));

            // The destination is sent whole under dest.value, with the new company name inside it.
            http.ShouldHaveCalled("*/api/manager/v1/orders/update-order").WithVerb(HttpMethod.Put)
                .WithRequestBody("*\"dest\":{\"value\":{*\"companyName\":\"새 상호\"*");
            // No alert means the update was taken as a success.
            Assert.Null(CoreServices.Alerts.LastMessage);
        }

        [Theory]
        [InlineData(nameof(OrderDetailViewModel.UpdateNotesCommand))]
        [InlineData(nameof(OrderDetailViewModel.UpdateDestCompanyNameCommand))]
        [InlineData(nameof(OrderDetailViewModel.UpdateDestAddressCommand))]
        public async Task EditAfterAFailedReloadShowsTheErrorAndKeepsTheScreenUsable(string command)
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await OpenedDetail(http, reloadFails: true);
            // The IdMessage for order 401, sent under the view model's name, makes the detail
            // reload; that second detail call gets the queued 500 and leaves no order.
            await Ui.Run(() => WeakReferenceMessenger.Default.Send(new IdMessage(401), nameof(OrderDetailViewModel)));
            // The reload's own error alert is cleared so the check below sees only what the
            // command reports.
            CoreServices.Alerts.LastMessage = null;

            // The command is looked up by property name, so one test body serves all three rows.
            await Ui.Run(() => ((ICommand)typeof(OrderDetailViewModel).GetProperty(command).GetValue(vm)).Execute(null));

            // With no order, each command must still end with an alert and with loading off, so
            // the screen stays usable.
            Assert.Null(vm.Order);
            Assert.NotNull(CoreServices.Alerts.LastMessage);
            Assert.False(vm.IsLoading);
        }

        [Fact]
        public async Task DestAddressChangeOpensOnceServerAllowsIt()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await OpenedDetail(http);
            // Before the popup opens, the server is asked whether the destination may change.
            http.ForCallsTo("*/update-destination-available").RespondWith("{\"success\":true,\"updateAvailable\":true}");

            await Ui.Run(() => vm.UpdateDestAddressCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/orders/401/update-destination-available").WithVerb(HttpMethod.Get);
            // Only the change popup opens, and it is given the very order instance the detail
            // holds.
            var opened = Assert.Single(CoreServices.Navigation.Opened);
            Assert.Equal(ViewModelType.DestAddressChange, opened.Type);
            Assert.Same(vm.Order, opened.Parameters.Single());
        }

        [Fact]
        public async Task DestAddressRefusedByServerShowsItsReason()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = await OpenedDetail(http);
            // When the server refuses, its message is shown as it is and no popup opens.
            http.ForCallsTo("*/update-destination-available").RespondWith("{\"success\":true,\"updateAvailable\":false,\"message\":\"픽업 후에는 변경할 수 없습니다\"}");

            await Ui.Run(() => vm.UpdateDestAddressCommand.Execute(null));

            Assert.Equal("픽업 후에는 변경할 수 없습니다", CoreServices.Alerts.LastMessage);
            Assert.Empty(CoreServices.Navigation.Opened);
        }

        /// <summary>
        /// Builds the popup straight from an order with origin and destination coordinates, without
        /// opening a detail first.
        /// </summary>
        private static DestAddressChangeViewModel DestAddressChange()
        {
            var vm = CoreServices.Get<DestAddressChangeViewModel>();
            vm.SetParameters(new Order
            {
                Id = 402,
                OriginLocation = new Location { Address = new OrderAddress { LatLng = new LatLng { Latitude = 37.49, Longitude = 127.02 } } },
                DestLocation = new Location { Address = new OrderAddress { LatLng = new LatLng { Latitude = 37.5, Longitude = 127.03 } } },
            });
            return vm;
        }

        [Fact]
        public async Task SearchedDestinationWithinReachIsPosted()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/geo/search-address*").RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"data\":{\"addressList\":[" +
                "{\"legalAddress\":{\"rawAddress\":\"서울 강남구 역삼동 1\",\"latitude\":37.498,\"longitude\":127.028}}]}}");
            http.ForCallsTo("*/geo/distance-within*").RespondWith("{\"success\":true,\"distanceWithin\":true}");
            // The catch-all answers the remaining request, the update posted for order 402.
            http.RespondWith("{\"success\":true,\"orderId\":402}");
            var vm = DestAddressChange();

            vm.SearchKeyword = "강남역";
            await Ui.Run(() => vm.SearchAddressCommand.Execute(null));
            // The search returned exactly one address, and choosing it sets the new destination.
            await Ui.Run(() => vm.SelectedAddress = vm.SearchedAddresses.Single());
            vm.ChangedDetailAddress = "3층";
            await Ui.Run(() => vm.ChangeAddressCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/geo/search-address").WithQueryParam("query", "강남역").WithQueryParam("radius", 10000);
            http.ShouldHaveCalled("*/api/manager/v1/geo/distance-within").WithQueryParam("distance", 10000);
            http.ShouldHaveCalled("*/api/manager/v1/orders/402/update-destination").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"rawAddress\":\"서울 강남구 역삼동 1\"*").WithRequestBody("*\"detailAddress\":\"3층\",\"addressSearchType\":\"POI_SEARCH\"*");
            // On success the confirmation guide is shown and the popup is removed once.
            Assert.Equal(Resources.confirm_dest_address_change_guide, CoreServices.Alerts.LastMessage);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task DestinationUpdateTheServerFailsKeepsThePopupOpen()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/geo/search-address*").RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"data\":{\"addressList\":[" +
                "{\"legalAddress\":{\"rawAddress\":\"서울 강남구 역삼동 1\",\"latitude\":37.498,\"longitude\":127.028}}]}}");
            http.ForCallsTo("*/geo/distance-within*").RespondWith("{\"success\":true,\"distanceWithin\":true}");
            // Here the catch-all makes the update itself fail with a 500.
            http.RespondWith("", 500);
            var vm = DestAddressChange();
            vm.SearchKeyword = "강남역";
            await Ui.Run(() => vm.SearchAddressCommand.Execute(null));
            await Ui.Run(() => vm.SelectedAddress = vm.SearchedAddresses.Single());
            vm.ChangedDetailAddress = "3층";

            await Ui.Run(() => vm.ChangeAddressCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/orders/402/update-destination").WithVerb(HttpMethod.Post);
            // The post was made, but the popup is not removed, so the user can apply again.
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task ApplyingBeforeAnyAddressIsChosenSendsNothing()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var vm = DestAddressChange();
            // A detail address alone, with no searched or dragged destination, must not be posted.
            vm.ChangedDetailAddress = "3층";

            await Ui.Run(() => vm.ChangeAddressCommand.Execute(null));

            http.ShouldNotHaveCalled("*/update-destination");
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task MarkerDraggedBeyond10KmIsRefused()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.ForCallsTo("*/geo/reverse-geocode*").RespondWith("{\"success\":true,\"address\":{\"legalAddress\":{\"latitude\":37.7,\"longitude\":127.2}}}");
            http.ForCallsTo("*/geo/distance-within*").RespondWith("{\"success\":true,\"distanceWithin\":false}");
            var vm = DestAddressChange();
            var scripts = new List<string>();
            // The handler is subscribed before the map is initialized so that its first scripts
            // are recorded too.
            vm.ScriptExecutor.ScriptExcuted += (s, name, p) => scripts.Add(name);
            vm.InitializeMapCommand.Execute(null);

            // The handler is given the dragged marker's position as the map would report it. The
            // view model reverse-geocodes that position and checks the distance, which the canned
            // answer refuses.
            await Ui.Run(() => vm.ScriptHandler.OnDestLocationChanged(37.7, 127.2));
            vm.ChangedDetailAddress = "3층";
            await Ui.Run(() => vm.ChangeAddressCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/geo/reverse-geocode").WithQueryParam("latitude", "37.7");
            Assert.False(vm.IsValidDistance);
            // Initializing sends setCenterMap and then initializeDestChangeMap, and the refused
            // distance ends with setInvalidState.
            Assert.Equal(new[] { "setCenterMap", "initializeDestChangeMap" }, scripts.Take(2));
            Assert.Equal("setInvalidState", scripts.Last());
            // The guide text is formatted with 10km, and the refused point is never posted, even
            // when applying.
            Assert.Equal(string.Format(Resources.address_exceeded_distance_guide, "10km"), CoreServices.Alerts.LastMessage);
            http.ShouldNotHaveCalled("*/update-destination");
        }

        [Fact]
        public async Task DeliveryGuideOfTheOrderIsShown()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            var detail = await OpenedDetail(http);
            http.ForCallsTo("*/overload-and-delivery-guide").RespondWith("{\"success\":true,\"overloadAndDeliveryGuides\":\"배송 전 전화\"}");
            // The recording navigation service only notes the screen and its parameters. The
            // guide's view model is therefore taken from the container and given those parameters,
            // as navigation would.
            detail.ShowDeliveryGuideCommand.Execute(null);
            var opened = CoreServices.Navigation.Opened.Single();
            var vm = CoreServices.Get<DeliveryGuideViewModel>();
            vm.SetParameters(opened.Parameters);

            // Loading fetches the guide for order 401, the id carried in those parameters.
            await Ui.Run(() => vm.LoadedCommand.Execute(null));

            Assert.Equal(ViewModelType.DeliveryGuide, opened.Type);
            http.ShouldHaveCalled("*/api/manager/v1/orders/401/overload-and-delivery-guide").WithVerb(HttpMethod.Get);
            Assert.Equal("배송 전 전화", vm.DeliveryGuide);
        }

        [Fact]
        public async Task BlankDeliveryGuideShowsPlaceholder()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // A guide of one space counts as blank.
            http.RespondWith("{\"success\":true,\"overloadAndDeliveryGuides\":\" \"}");
            var vm = CoreServices.Get<DeliveryGuideViewModel>();
            // The popup can also be given an order id directly, here 403.
            vm.SetParameters(403L);

            await Ui.Run(() => vm.LoadedCommand.Execute(null));

            // A blank guide is replaced by the empty-information text.
            Assert.Equal(Resources.empty_information, vm.DeliveryGuide);
        }
    }
}
