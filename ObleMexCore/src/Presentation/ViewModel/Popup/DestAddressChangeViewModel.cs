/*
 * Lets the user choose a new destination for an existing order, either through a keyword address
 * search or by dragging a point on an embedded web map, and submits it to the order service.
 * SetParameters supplies the order id, the origin coordinates and the current destination.
 * Searches are centred on the origin within SearchRadiusInMeters and are paged into
 * SearchedAddresses. Picking a list entry and moving the map marker both lead to
 * SetChangedAddress. That method asks the geo service whether the candidate lies within
 * DistanceLimitInMeters of the old destination and passes the verdict to the map script.
 * ChangeAddress then validates, asks for confirmation, updates the order, messages other view
 * models with the order id and closes the popup.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Script;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;
using static ObleMex.Core.Infrastructure.Enums.AnalyticsEvent;
using static ObleMex.Core.Presentation.CommonType;
using static ObleMex.Core.Presentation.Helper.GeoAddressHelper;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class DestAddressChangeViewModel : ManagerViewModelBase
    {
        /// <summary>
        /// Radius in meters sent with each address search, measured around the origin coordinates.
        /// </summary>
        private const int SearchRadiusInMeters = 10000;
        /// <summary>
        /// Largest allowed distance in meters between the old and the new destination. It is also
        /// the radius drawn on the map in InitializeMap and the value shown by
        /// DistanceLimitDisplay.
        /// </summary>
        private const int DistanceLimitInMeters = 10000;
        /// <summary>
        /// Page number used when a search starts over; MethodHelper.VerifyPage receives it as the
        /// first page.
        /// </summary>
        private const int DefaultPage = 1;

        private readonly IUserSettingsService _userSettingsService;
        private readonly IOrderService _orderService;
        private readonly IGeoService _geoService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Paging state for the address search. Each successful response updates it, and the next
        /// VerifyPage call reads it by reference to decide whether another page exists.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

        /// <summary>
        /// Taken from the order in SetParameters; it stays 0 when the order has no id.
        /// </summary>
        private long _orderId;
        /// <summary>
        /// Centre for the address search. It is null when the order has no origin location or
        /// address.
        /// </summary>
        private LatLng _originAddressLatlng;

        private bool _isLoadingSetAddress;
        private bool _isLoadingSearchAddress;

        private OrderAddress _destAddressBeforeChange;
        /// <summary>
        /// Both validity flags start true, so no invalid state is shown before an address is
        /// chosen.
        /// </summary>
        private bool _isValidDistance = true;
        private bool _isValidAddress = true;
        private string _searchKeyword;
        private GeoAddress _selectedAddress;
        private GeoAddress _changedAddress;
        private string _changedDetailAddress;

        private ICommand _scriptErrorOccurredCommand;
        private ICommand _initializeMapCommand;
        private ICommand _searchAddressCommand;
        private ICommand _changeAddressCommand;
        private ICommand _scrollToEndCommand;

        /// <summary>
        /// Results of the current search. A fresh search clears it, and each further page is
        /// appended to it.
        /// </summary>
        public ObservableCollection<GeoAddress> SearchedAddresses { get; } = new ObservableCollection<GeoAddress>();

        protected override int DefaultPageSize => 15;
        public Uri MapUri { get; }
        /// <summary>
        /// Uses integer division: 10000 / 1000 gives "10km".
        /// </summary>
        public string DistanceLimitDisplay => $"{DistanceLimitInMeters / 1000}km";

        public bool IsLoadingSetAddress
        {
            get => _isLoadingSetAddress;
            private set => SetProperty(ref _isLoadingSetAddress, value);
        }

        public bool IsLoadingSearchAddress
        {
            get => _isLoadingSearchAddress;
            private set => SetProperty(ref _isLoadingSearchAddress, value);
        }

        /// <summary>
        /// Receives callbacks from the map page. Its DestLocationChanged event starts reverse
        /// geocoding of the dragged point.
        /// </summary>
        public DestAddressChangeScriptHandler ScriptHandler { get; }
        /// <summary>
        /// Sends calls into the map page script: centring, marker moves and the valid/invalid
        /// display.
        /// </summary>
        public DestAddressChangeScriptExecutor ScriptExecutor { get; }

        public OrderAddress DestAddressBeforeChange
        {
            get => _destAddressBeforeChange;
            private set => SetProperty(ref _destAddressBeforeChange, value);
        }

        public bool IsValidDistance
        {
            get => _isValidDistance;
            private set => SetProperty(ref _isValidDistance, value);
        }

        public bool IsValidAddress
        {
            get => _isValidAddress;
            private set => SetProperty(ref _isValidAddress, value);
        }

        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        public GeoAddress SelectedAddress
        {
            get => _selectedAddress;
            set
            {
                // Validation and map movement run only when the value actually changes to a
                // non-null address. The map handler sets this to null, so choosing the same list
                // entry again counts as a change.
                if (SetProperty(ref _selectedAddress, value) && value != null)
                {
                    SetChangedAddress(value);
                    SetMapLocation(value.LatLng);
                }
            }
        }

        public GeoAddress ChangedAddress
        {
            get => _changedAddress;
            private set => SetProperty(ref _changedAddress, value);
        }

        public string ChangedDetailAddress
        {
            get => _changedDetailAddress;
            set => SetProperty(ref _changedDetailAddress, value);
        }

        /// <summary>
        /// Each command is created on first access and cached in its backing field.
        /// </summary>
        public ICommand ScriptErrorOccurredCommand => _scriptErrorOccurredCommand =
            _scriptErrorOccurredCommand ?? new RelayCommand<ScriptException>(HandleScriptErrorOccurred);

        public ICommand InitializeMapCommand => _initializeMapCommand =
            _initializeMapCommand ?? new RelayCommand(InitializeMap);

        /// <summary>
        /// Starts the search from the first page. ScrollToEndCommand calls the same method with
        /// false to append the next page.
        /// </summary>
        public ICommand SearchAddressCommand => _searchAddressCommand =
            _searchAddressCommand ?? new RelayCommand(() => SearchAddress(true));

        public ICommand ChangeAddressCommand => _changeAddressCommand =
            _changeAddressCommand ?? new RelayCommand(ChangeAddress);

        public ICommand ScrollToEndCommand => _scrollToEndCommand =
            _scrollToEndCommand ?? new RelayCommand(() => SearchAddress(false));

        public DestAddressChangeViewModel(IUserSettingsService userSettingsService,
                                          IOrderService orderService,
                                          IGeoService geoService,
                                          INavigationService navigationService,
                                          IAlertService alertService,
                                          IApiErrorService apiErrorService)
        {
            _userSettingsService = userSettingsService;
            _orderService = orderService;
            _geoService = geoService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;

            ScriptHandler = new DestAddressChangeScriptHandler();
            // Removed again in OnClosed, so the handler does not keep this instance reachable
            // after the popup closes.
            ScriptHandler.DestLocationChanged += ScriptHandler_DestLocationChanged;

            ScriptExecutor = new DestAddressChangeScriptExecutor();

            // The timestamp query value gives each instance a distinct map URL.
            MapUri = new Uri($"{_userSettingsService.MapUrl}?timestamp={DateTime.Now.ConvertToTimestamp()}");
        }

        /// <summary>
        /// Designer-only constructor: it fills sample data in design mode and throws when used at
        /// run time.
        /// </summary>
        public DestAddressChangeViewModel()
        {
            if (IsInDesignMode)
            {
                DestAddressBeforeChange = new OrderAddress
                {
                    BaseAddress = "서울특별시 서초구 잠원동 12-3 예시빌딩",
                    BunjiAddress = "서울특별시 서초구 잠원동 12-3 예시빌딩",
                    RoadAddress = "서울특별시 서초구 강남대로 100, 예시빌딩"
                };

                ChangedAddress = new GeoAddress
                {
                    LegalAddress = new GeoAddressEntry
                    {
                        AdditionalInfo = null,
                        BuildingName = "샘플빌딩",
                        Detail = "13층 주식회사 샘플",
                        Latitude = 37.5000000,
                        Longitude = 127.0500000,
                        MainRegionNumber = "123",
                        SubRegionNumber = "4",
                        RawAddress = "서울특별시 강남구 대치4동 123-4",
                        Region1DepthName = "서울특별시",
                        Region2DepthName = "강남구",
                        Region3DepthName = "대치4동",
                        Region4DepthName = "",
                        RegionCode = "1168063000",
                        ZipCode = "06000"
                    },
                    RoadNameAddress = new GeoAddressEntry
                    {
                        AdditionalInfo = null,
                        BuildingName = "샘플빌딩",
                        Detail = "13층 주식회사 샘플",
                        Latitude = 37.5000000,
                        Longitude = 127.0500000,
                        MainRegionNumber = "200",
                        RawAddress = "서울특별시 강남구 테헤란로 200",
                        Region1DepthName = "서울특별시",
                        Region2DepthName = "강남구",
                        Region3DepthName = "",
                        Region4DepthName = "테헤란로",
                        RegionCode = "1168063000",
                        ZipCode = "06000"
                    }
                };

                SearchedAddresses.Add(ChangedAddress);
                SearchedAddresses.Add(ChangedAddress);
                SearchedAddresses.Add(ChangedAddress);
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// Expects an Order as the first parameter. Anything else leaves the fields unset, but the
        /// entry analytics event is still sent.
        /// </summary>
        public override void SetParameters(params object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
            {
                var order = parameters[0] as Order;
                if (order != null)
                {
                    _orderId = order.Id ?? default;
                    _originAddressLatlng = order.OriginLocation?.Address?.LatLng;
                    DestAddressBeforeChange = order.DestLocation?.Address;
                }
            }

            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(DestAddressChange, "진입"));
        }

        protected override void OnClosed()
        {
            ScriptHandler.DestLocationChanged -= ScriptHandler_DestLocationChanged;
        }

        /// <summary>
        /// Runs the keyword search. With isClear true it restarts at page one; with false it loads
        /// the next page. It stops without a request when the keyword fails VerifySearchKeyword or
        /// when VerifyPage reports no page to fetch.
        /// </summary>
        private async void SearchAddress(bool isClear)
        {
            if (!(VerifySearchKeyword(SearchKeyword) &&
                  MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, isClear, DefaultPage)))
            {
                return;
            }

            IsLoadingSearchAddress = true;
            if (isClear)
            {
                // The list is cleared before the await, so old results disappear while the request
                // is in flight.
                SearchedAddresses.Clear();
            }

            var response = await _geoService.SearchAddressAsync(SearchKeyword, true,
                                                                _originAddressLatlng, SearchRadiusInMeters,
                                                                _pageIndex, DefaultPageSize);
            // The loading flag is lowered before the result is checked, so both the success and
            // the error path end with it off.
            IsLoadingSearchAddress = false;
            if (response.IsSuccess)
            {
                // These totals from the response drive the VerifyPage check on the next
                // scroll-to-end.
                _pageCount = response.Data.TotalPages;
                _totalItemCount = response.Data.TotalItems;
                response.Data.Items.ForEach(SearchedAddresses.Add);

                // Result-count analytics are sent only for fresh searches, not for appended pages.
                if (isClear)
                {
                    WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(DestAddressChange, "주소검색", SearchedAddresses.Count > 0 ? "1개 이상" : "결과없음"));
                }
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// Stops unless VerifyAddress passes and the user confirms the question dialog. Both
        /// loading flags stay raised for the duration of the update call.
        /// </summary>
        private async void ChangeAddress()
        {
            if (!VerifyAddress() || !ConfirmDestAddressChange())
            {
                return;
            }

            IsLoadingSearchAddress = IsLoadingSetAddress = true;
            var response = await _orderService.UpdateOrderDestinationAsync(_orderId, ChangedAddress, ChangedDetailAddress);
            IsLoadingSearchAddress = IsLoadingSetAddress = false;
            if (response.IsSuccess)
            {
                // On success the order id is sent twice through the messenger, using the
                // monitoring and order-detail view model type names as tokens. The popup then
                // removes itself from navigation.
                WeakReferenceMessenger.Default.Send(new IdMessage(_orderId), MonitoringViewModelType.Name);
                WeakReferenceMessenger.Default.Send(new IdMessage(_orderId), OrderDetailViewModelType.Name);
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(DestAddressChange, "수정완료", ChangedAddress.SearchType.ToString()));
                _navigationService.Remove(this);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// Converts a map coordinate into an address. When the call fails it shows the API error
        /// and returns null.
        /// </summary>
        private async Task<GeoAddress> ReversGeocodeAsync(LatLng latLng)
        {
            IsLoadingSetAddress = true;
            var response = await _geoService.ReverseGeocodeAsync(latLng);
            IsLoadingSetAddress = false;
            if (response.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(DestAddressChange, "역지오코드"));
                return response.Data;
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
                return null;
            }
        }

        /// <summary>
        /// Shared by list selection and map moves. It resets the address flag and awaits the
        /// distance check, then stores the address and colours the map. ChangedAddress is assigned
        /// only after the await, so it keeps its previous value while the check runs.
        /// </summary>
        private async void SetChangedAddress(GeoAddress address)
        {
            IsValidAddress = true;

            var isValidDistance = await CheckDistanceAsync(address?.LatLng);
            IsValidDistance = isValidDistance;

            ChangedAddress = address;

            SetMapValidState(IsValidDistance);
        }

        /// <summary>
        /// Asks whether latLng lies within DistanceLimitInMeters of the old destination. A success
        /// with null Data counts as false, and a failed call shows the error and also returns
        /// false. A candidate is therefore valid only on an explicit true.
        /// </summary>
        private async Task<bool> CheckDistanceAsync(LatLng latLng)
        {
            IsLoadingSetAddress = true;
            var response = await _geoService.CheckDistanceAsync(DistanceLimitInMeters,
                                                                DestAddressBeforeChange.LatLng, latLng);
            IsLoadingSetAddress = false;
            if (response.IsSuccess)
            {
                return response.Data.GetValueOrDefault();
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
                return false;
            }
        }

        /// <summary>
        /// Gate for ChangeAddress. A failed distance check and a missing address both show the
        /// distance guide with the limit text. A detail address that is empty or only whitespace
        /// shows its own error.
        /// </summary>
        private bool VerifyAddress()
        {
            if (!IsValidDistance || ChangedAddress == null)
            {
                _alertService.ShowError(string.Format(Resources.address_exceeded_distance_guide, DistanceLimitDisplay));
                return false;
            }

            if (string.IsNullOrWhiteSpace(ChangedDetailAddress))
            {
                _alertService.ShowError(Resources.not_input_detail_address);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a yes/no question; ChangeAddress continues only when this returns true.
        /// </summary>
        private bool ConfirmDestAddressChange()
        {
            return _alertService.ShowQuestion(Resources.confirm_dest_address_change_guide,
                                              Resources.confirm_dest_address_change_title);
        }

        /// <summary>
        /// Runs through InitializeMapCommand. It centres the map on the old destination and draws
        /// the allowed area with the distance limit, so DestAddressBeforeChange must already be set
        /// by SetParameters.
        /// </summary>
        private void InitializeMap()
        {
            ScriptExecutor.SetCenterMap(DestAddressBeforeChange.LatLng);
            ScriptExecutor.InitializeDestChangeMap(DestAddressBeforeChange.LatLng, DistanceLimitInMeters);
        }

        private void SetMapValidState(bool isValidState)
        {
            ScriptExecutor.SetValidState(isValidState);
        }

        /// <summary>
        /// Moves both the map view and the destination marker to the chosen point.
        /// </summary>
        private void SetMapLocation(LatLng latLng)
        {
            ScriptExecutor.MoveMapPoint(latLng);
            ScriptExecutor.MoveDestLocation(latLng);
        }

        /// <summary>
        /// Handles a marker drag on the map. Clearing SelectedAddress first drops the list
        /// selection. If reverse geocoding returns null, both flags and the map are set to invalid.
        /// Otherwise the address goes through the normal distance check.
        /// </summary>
        private async void ScriptHandler_DestLocationChanged(object sender, LatLng latlng)
        {
            SelectedAddress = null;

            var address = await ReversGeocodeAsync(latlng);
            if (address == null)
            {
                IsValidAddress = false;
                IsValidDistance = false;
                SetMapValidState(false);
            }
            else
            {
                SetChangedAddress(address);
            }
        }

        /// <summary>
        /// Passes script errors to the alert service's GA reporting, with the exception's Parameter
        /// as text when present.
        /// </summary>
        private void HandleScriptErrorOccurred(ScriptException exception)
        {
            _alertService.SendExceptionToGA(exception, exception.Parameter?.ToString());
        }
    }
}
