/*
 * Searches geographic addresses by keyword, page by page, and returns the chosen one with an
 * edited detail line to the view model that opened the popup. SearchAddressCommand restarts from
 * the first page and clears the list, while ScrollToEndCommand requests the next page and appends
 * to it. MethodHelper.VerifyPage updates the shared page count and index and decides whether a
 * request is made. Selecting an address copies its DetailAddress into the editable field, and
 * Apply writes that text into each address form present, sends the address through the messenger,
 * and closes.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class SearchGeoAddressViewModel : ManagerViewModelBase
    {
        /// <summary>
        /// Handed to VerifyPage as the page to use when a search restarts.
        /// </summary>
        private const int DefaultPage = 1;

        private readonly IGeoService _geoService;
        private readonly INavigationService _navigationService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Paging state shared between calls. VerifyPage reads and writes the count and the index
        /// by ref, and each successful response refreshes the count and the total.
        /// </summary>
        private int _pageCount = 0;
        private int _pageIndex = 0;
        private int _totalItemCount = 0;
        private bool _isLoading = false;
        private string _searchKeyword;
        private GeoAddress _selectedAddress;
        private string _detailAddress;

        /// <summary>
        /// Each request asks for 15 items.
        /// </summary>
        protected override int DefaultPageSize => 15;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        /// <summary>
        /// A new search empties this list and a next-page fetch appends to it.
        /// </summary>
        public ObservableCollection<GeoAddress> Addresses { get; } = new();

        public GeoAddress SelectedAddress
        {
            get => _selectedAddress;
            set
            {
                if (SetProperty(ref _selectedAddress, value))
                {
                    // Deselecting, which sets null, keeps the detail text the user already typed.
                    if (value is not null)
                        DetailAddress = SelectedAddress.DetailAddress;
                    // ApplyCommand is enabled only with a selection, so command states are
                    // refreshed on every change.
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        public string DetailAddress
        {
            get => _detailAddress;
            set => SetProperty(ref _detailAddress, value);
        }

        private ICommand _searchAddressCommand;
        /// <summary>
        /// isClear true restarts from the default page and empties the list before the request.
        /// </summary>
        public ICommand SearchAddressCommand => _searchAddressCommand ?? (_searchAddressCommand = new RelayCommand(async () => await SearchAddressAsync(true)));

        private ICommand _applyCommand;
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new RelayCommand(Apply, () => SelectedAddress is not null));

        private ICommand _scrollToEndCommand;
        /// <summary>
        /// isClear false loads the following page and appends it, for scrolling to the end of the
        /// list.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(async () => await SearchAddressAsync(false)));

        public SearchGeoAddressViewModel(IGeoService geoService, INavigationService navigationService, IApiErrorService apiErrorService)
        {
            _geoService = geoService;
            _navigationService = navigationService;
            _apiErrorService = apiErrorService;
        }

        /// <summary>
        /// Designer-only constructor with repeated sample entries; outside design mode it throws.
        /// </summary>
        public SearchGeoAddressViewModel()
        {
            if (IsInDesignMode)
            {
                for (var i = 0; i < 10; i++)
                {
                    Addresses.Add(new GeoAddress()
                    {
                        LegalAddress = new GeoAddressEntry()
                        {
                            BuildingName = "한빛빌딩",
                            Detail = "5층 주식회사 예시",
                            Latitude = 37.5051034,
                            Longitude = 127.0522458,
                            MainRegionNumber = "100",
                            SubRegionNumber = "1",
                            RawAddress = "서울특별시 중구 예시동 100-1",
                            Region1DepthName = "서울특별시",
                            Region2DepthName = "중구",
                            Region3DepthName = "예시동",
                            Region4DepthName = "",
                            RegionCode = "1114000000",
                            ZipCode = "04500"
                        },
                        RoadNameAddress = new GeoAddressEntry()
                        {
                            BuildingName = "한빛빌딩",
                            Detail = "5층 주식회사 예시",
                            Latitude = 37.5051034,
                            Longitude = 127.0522458,
                            MainRegionNumber = "100",
                            RawAddress = "서울특별시 중구 예시로 100",
                            Region1DepthName = "서울특별시",
                            Region2DepthName = "중구",
                            Region3DepthName = "",
                            Region4DepthName = "예시로",
                            RegionCode = "1114000000",
                            ZipCode = "04500"
                        }
                    });
                }

                SearchKeyword = "한빛빌딩";
                SelectedAddress = Addresses[1];
                DetailAddress = "한빛빌딩 5층 예시";
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        private async Task SearchAddressAsync(bool isClear)
        {
            // A keyword rejected by GeoAddressHelper ends the search without clearing the list or
            // changing the paging.
            if (!GeoAddressHelper.VerifySearchKeyword(SearchKeyword))
            {
                return;
            }

            // Passed by ref so that it can set _pageIndex for this request and reset the paging on
            // a clear; a false result ends the call without a request.
            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, isClear, DefaultPage))
            {
                return;
            }

            IsLoading = true;

            if (isClear)
            {
                // Cleared before the request, so the old results are gone even if the request then
                // fails.
                Addresses.Clear();
            }

            // Requests page _pageIndex with DefaultPageSize items for the current keyword.
            var response = await _geoService.SearchAddressAsync(SearchKeyword, true, null, null, _pageIndex, DefaultPageSize);

            IsLoading = false;

            if (response.IsSuccess)
            {
                // These totals feed the next VerifyPage check.
                _pageCount = response.Data.TotalPages;
                _totalItemCount = response.Data.TotalItems;

                // Items are added in response order, after any pages already loaded.
                response.Data.Items.ForEach(Addresses.Add);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        private void Apply()
        {
            // The same detail text goes into every non-null form of the address, so the receiver
            // sees it whichever form it reads.
            if (SelectedAddress.LegalAddress is not null)
                SelectedAddress.LegalAddress.Detail = DetailAddress;

            if (SelectedAddress.RoadNameAddress is not null)
                SelectedAddress.RoadNameAddress.Detail = DetailAddress;

            if (SelectedAddress.AdminAddress is not null)
                SelectedAddress.AdminAddress.Detail = DetailAddress;

            // The token is the name of the calling view model's type, so only receivers registered
            // under it get the address. The selected object itself is sent, with its details
            // changed in place.
            WeakReferenceMessenger.Default.Send(SelectedAddress, CallViewModelType.Name);
            _navigationService.Remove(this);
        }
    }
}
