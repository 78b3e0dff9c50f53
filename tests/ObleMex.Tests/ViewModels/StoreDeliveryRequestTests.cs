/*
 * Tests the store delivery flow. This covers choosing a local store from the target list and
 * loading that store's request form. It also covers quoting and posting a delivery to an address
 * picked in the address search, handling a pickup time the server no longer allows, and the
 * address search on its own. Replies come from a Flurl HttpTest, and StoreReply is the store
 * lookup answer shared by the request tests. In the quoting test, CoreServices.Navigation.Modal is
 * replaced by a callback that drives the SearchGeoAddressViewModel the request opens, so the
 * address reaches the request view model before the delivery is posted.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// A delivery requested for a store and the address search it opens.
    /// </summary>
    public class StoreDeliveryRequestTests
    {
        /// <summary>
        /// Store 5 has two enabled pickup options, 10 and 20, and the request test expects 10, the
        /// first of them, as RequestedPickUpIn. Its name is what StoreName and the success alert
        /// show.
        /// </summary>
        private const string StoreReply = "{\"success\":true,\"store\":{\"id\":5,\"name\":\"김밥집\",\"destPhoneRequired\":false,"
            + "\"operatingHours\":{\"weeklyStoreHours\":[]},\"orderExposurePolicies\":[],\"pickupRequestTimeOptions\":[{\"time\":10,\"enabled\":true},{\"time\":20,\"enabled\":true}]}}";

        [Fact]
        public async Task TargetStoresListLocalStoresAndOpenTheChosenStoresRequest()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<StoreDeliveryRequestTargetStoresViewModel>();
            using var http = new HttpTest();
            // One page holding one store, id 5.
            http.RespondWith("{\"success\":true,\"total\":1,\"totalPages\":1,\"stores\":[{\"id\":5,\"name\":\"김밥집\"}]}");

            await Ui.Run(() => vm.LoadedCommand.Execute(null));
            vm.SelectedStore = vm.SearchedStores.Single();
            vm.ApplyCommand.Execute(null);

            // The store list is fetched with a POST whose body asks for manageType LOCAL.
            http.ShouldHaveCalled("*/api/manager/v1/stores/find").WithVerb(HttpMethod.Post).WithRequestBody("*\"manageType\":\"LOCAL\"*");
            var opened = CoreServices.Navigation.Opened.Single();
            Assert.Equal(ViewModelType.StoreDeliveryRequest, opened.Type);
            // The chosen store's id is the request page's only parameter, passed as a long.
            Assert.Equal(5L, opened.Parameters.Single());
        }

        [Fact]
        public async Task RequestQuotesTheSearchedAddressAndPostsTheDelivery()
        {
            var settings = CoreServices.SignedIn();
            // Instead of showing a modal, this callback plays the address search the request
            // opens: it picks an address and applies it back.
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                Assert.Equal(ViewModelType.SearchGeoAddress, type);
                var search = CoreServices.Get<SearchGeoAddressViewModel>();
                search.SetCallViewModelType(typeof(StoreDeliveryRequestViewModel));
                search.SelectedAddress = Address("역삼동", "1층");
                // Selecting an entry copies that entry's detail into DetailAddress, as the search
                // test below shows, so the detail is set after selecting to overwrite it.
                search.DetailAddress = "2층";
                search.ApplyCommand.Execute(null);
            };
            var vm = CoreServices.Get<StoreDeliveryRequestViewModel>();
            using var http = new HttpTest();
            // There is no trailing wildcard, so this reply answers only the store lookup and not
            // the quote URL below.
            http.ForCallsTo("*/stores/5").RespondWith(StoreReply);
            // The distance of 1500 in the quote becomes 1.5 on the delivery, as checked below.
            http.ForCallsTo("*/stores/5/delivery-quotes").RespondWith("{\"success\":true,\"data\":{\"baseFee\":3000,\"extraFees\":[],\"distance\":1500}}");
            http.RespondWith("{\"success\":true}");

            // SetParameters loads store 5, which is the first GET.
            await Ui.Run(() => vm.SetParameters(5L));
            await Ui.Run(() => vm.SearchAddressCommand.Execute(null));
            vm.Delivery.CargoPrice = 12000;
            await Ui.Run(() => vm.RequestDeliveryCommand.Execute(null));

            Assert.Equal(("김밥집", 10), (vm.StoreName, vm.Delivery.RequestedPickUpIn));
            Assert.Equal(1.5, vm.Delivery.Distance);
            http.ShouldHaveCalled("*/api/manager/v1/stores/5/delivery-quotes").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"monitoringPartnerId\":1*");
            http.ShouldHaveCalled("*/api/manager/v1/stores/5/deliveries").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"detailAddress\":\"2층\"*\"baseFee\":3000*\"requestedPickUpIn\":10,\"cargoPrice\":12000*");
            Assert.Equal(string.Format(Resources.order_creation_completed_format, "김밥집"), CoreServices.Alerts.LastMessage);
            Assert.Equal(2, CoreServices.Navigation.Removed); // the address search, then the request
        }

        [Fact]
        public async Task PickupTimeNoLongerAllowedIsReportedAndTheStoreReloaded()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<StoreDeliveryRequestViewModel>();
            using var http = new HttpTest();
            http.ForCallsTo("*/stores/5").RespondWith(StoreReply);
            // Every call except the store lookup fails with this 400 reply, whose raw error data
            // reports 10 as given and 30 as allowed.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"PRIME_API_EXCEPTION\",\"message\":\"pickup\","
                + "\"rawErrorData\":{\"error\":500912,\"data\":{\"given\":10,\"allowed\":30}}}}", 400);
            await Ui.Run(() => vm.SetParameters(5L));
            // An empty destination address is set directly, so no address search is needed before
            // requesting.
            vm.Delivery.DestAddress = new StoreAddress();
            vm.Delivery.CargoPrice = 12000;

            await Ui.Run(() => vm.RequestDeliveryCommand.Execute(null));

            // The alert is formatted with the allowed value, 30, from the error data.
            Assert.Equal(string.Format(Resources.store_pickup_time_error, 30), CoreServices.Alerts.LastMessage);
            // There are two GETs: one from SetParameters and one reload after the pickup error.
            http.ShouldHaveCalled("*/api/manager/v1/stores/5").WithVerb(HttpMethod.Get).Times(2);
        }

        [Fact]
        public async Task AddressSearchListsResultsWithTheirDetail()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<SearchGeoAddressViewModel>();
            using var http = new HttpTest();
            // latitude arrives as a string and is read below as the number 37.5.
            http.RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"data\":{\"addressList\":[{\"legalAddress\":"
                + "{\"region1DepthName\":\"서울\",\"region3DepthName\":\"역삼동\",\"detail\":\"1층\",\"latitude\":\"37.5\",\"longitude\":\"127.0\"}}]}}");
            vm.SearchKeyword = "역삼";

            await Ui.Run(() => vm.SearchAddressCommand.Execute(null));
            vm.SelectedAddress = vm.Addresses.Single();

            http.ShouldHaveCalled("*/api/manager/v1/geo/search-address").WithVerb(HttpMethod.Get)
                .WithQueryParam("query", "역삼").WithQueryParam("page", 1).WithQueryParam("size", 15);
            Assert.Equal(("역삼동", 37.5), (vm.SelectedAddress.LegalAddress.Region3DepthName, vm.SelectedAddress.LegalAddress.Latitude));
            // Selecting an address fills DetailAddress from that entry's detail.
            Assert.Equal("1층", vm.DetailAddress);
            // Apply is enabled once an address is selected.
            Assert.True(vm.ApplyCommand.CanExecute(null));
        }

        [Fact]
        public async Task OneLetterAddressSearchIsRefusedBeforeTheServer()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<SearchGeoAddressViewModel>();
            using var http = new HttpTest();
            // A one-character keyword is below the minimum of 2 named in the guide message.
            vm.SearchKeyword = "역";

            await Ui.Run(() => vm.SearchAddressCommand.Execute(null));

            http.ShouldNotHaveMadeACall();
            Assert.Equal(string.Format(Resources.minimum_search_keyword_guide, 2), CoreServices.Alerts.LastMessage);
        }

        /// <summary>
        /// Builds a search result with only its legal address parts set, leaving latitude and
        /// longitude unset.
        /// </summary>
        private static GeoAddress Address(string dong, string detail) => new()
        {
            LegalAddress = new GeoAddressEntry { Region1DepthName = "서울", Region3DepthName = dong, Detail = detail },
        };
    }
}
