/*
 * Drives the popup for requesting a delivery from one store. SetParameters receives the store id
 * and loads the store details, which supply the store name, whether the destination phone is
 * required and the pickup-time choices. Choosing an address on the geo-address search page maps it
 * into Delivery and fetches a fee quote; a quoted distance in turn enables the map command. The
 * request command validates Delivery and sends it, closing the popup on success. Failures go
 * through HandleStoreError, which can show fee or pickup-time details and then reload the quote or
 * the store details, and every service call depends on _storeId already being set.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TorviVex.Model.Store.Error;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Domain.Model.Store.DeliveryRequest;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Model.Parameters;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;
namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class StoreDeliveryRequestViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StoreDeliveryRequestViewModel));

        private readonly IStoreService _storeService;
        private readonly IUserSettingsService _userSettingsService;

        private long _storeId;
        private StoreDetail _originStoreDetails;

        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Holds all form input and the quoted fee. The property is get-only, so it is filled and
        /// cleared in place and view bindings to it stay attached.
        /// </summary>
        public DeliveryRequestManagement Delivery { get; } = new DeliveryRequestManagement();

        private bool _isLoading;
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        private string _storeName;
        public string StoreName { get => _storeName; set => SetProperty(ref _storeName, value); }

        /// <summary>
        /// Each list is built once per instance by MethodHelper from its enum type and feeds a
        /// choice control in the view.
        /// </summary>
        public List<StoreCargoPricePayMethod> PayMethods { get; } = MethodHelper.CreateEnumList<StoreCargoPricePayMethod>();
        public List<StoreDeliverySource> DeliverySources { get; } = MethodHelper.CreateEnumList<StoreDeliverySource>();
        public List<StoreApplicantNoteOption> ApplicantNoteOptions { get; } = MethodHelper.CreateEnumList<StoreApplicantNoteOption>();
        /// <summary>
        /// Filled from the store details; its MinTime becomes the default requested pickup time
        /// both after loading and on reset.
        /// </summary>
        public PickupRequestTimeCollection PickupRequestTimeOptions { get; } = new PickupRequestTimeCollection();

        private ICommand _searchAddressCommand;
        public ICommand SearchAddressCommand => _searchAddressCommand ??= new RelayCommand(SearchAddress);

        private ICommand _navigateMapCommand;
        /// <summary>
        /// Enabled only once a quote has set Delivery.Distance. GetOrderQuotesAsync and Reset call
        /// CommandHelper.NotifyCanExecuteChanged so this condition is checked again.
        /// </summary>
        public ICommand NavigateMapCommand => _navigateMapCommand ??= new RelayCommand(NavigateMap, () => Delivery.Distance.HasValue);

        private ICommand _resetCommand;
        public ICommand ResetCommand => _resetCommand ??= new RelayCommand(Reset);

        private ICommand _requestDeliveryCommand;
        public ICommand RequestDeliveryCommand => _requestDeliveryCommand ??= new RelayCommand(RequestDelivey);

        /// <summary>
        /// Runtime constructor. The parameterless constructor below fills sample data only in
        /// design mode and otherwise leaves every service field unset.
        /// </summary>
        public StoreDeliveryRequestViewModel(IStoreService storeService, IUserSettingsService userSettingsService, INavigationService navigationService, IAlertService alertService, IApiErrorService apiErrorService)
        {
            _storeService = storeService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;

            _apiErrorService = apiErrorService;
        }

        public StoreDeliveryRequestViewModel()
        {
            // Designer sample values only; outside design mode this constructor sets nothing.
            if (IsInDesignMode)
            {
                StoreName = "샘플빌딩1층) 샘플식당";

                Delivery.DestPhone = "01011112222";
                Delivery.CargoPrice = 1550330;
                Delivery.DisposableCupCount = 33333;
                Delivery.CargoPricePayMethod = StoreCargoPricePayMethod.DestCash;
                Delivery.RequestedPickUpIn = 35;
                Delivery.Source = StoreDeliverySource.Kakao;
                Delivery.ApplicantOrderNumber = "FFA12312311";
                Delivery.ApplicantNotes = StoreApplicantNoteOption.CustomInput;
                Delivery.ApplicantCustomNotes = "안전하게 도착하게 해주세요~안전하게 도착하게 해주세요~";
                Delivery.SetExpectedDeliveryFee(new DeliveryQuotes()
                {
                    BaseFee = 3000,
                    ExtraFees = new List<ExtraFee>()
                    {
                        new ExtraFee
                        {
                            Title = "할증1",
                            Amount = 1000
                        },
                        new ExtraFee
                        {
                            Title = "할증2",
                            Amount = 1000
                        }
                    },
                    Distance = 1000
                });
                Delivery.DestAddress = new StoreAddress()
                {
                    BeonjiAddress = new StoreBeonjiAddress()
                    {
                        Sido = "서울특별시",
                        Sigungu = "강남구",
                        EupMyeonDongRi = "대치동",
                        Beonji = "100-1",
                        DetailAddress = "샘플빌라 A동 101호",
                    },
                    RoadAddress = new StoreRoadAddress()
                    {
                        Sido = "서울특별시",
                        Sigungu = "강남구",
                        RoadName = "테헤란로",
                        BuildingNumber = "149-1",
                        DetailAddress = "테스트 지점 11호",

                    }
                };

                PickupRequestTimeOptions = new PickupRequestTimeCollection()
                {
                    new PickupRequestTime
                    {
                        Time = 5,
                        Enabled = false
                    },
                    new PickupRequestTime
                    {
                        Time = 10,
                        Enabled = false
                    },
                    new PickupRequestTime
                    {
                        Time = 15,
                        Enabled = true
                    },
                    new PickupRequestTime
                    {
                        Time = 20,
                        Enabled = true
                    },
                    new PickupRequestTime
                    {
                        Time = 25,
                        Enabled = true
                    }
                };
            }
        }

        /// <summary>
        /// Expects the store id as a long at index 0, and any other input is ignored so nothing
        /// loads. The detail load is started without awaiting, so this returns before the name and
        /// pickup options arrive.
        /// </summary>
        public override void SetParameters(params object[] parameters)
        {
            if (parameters == null || parameters.Length == 0) return;
            if (parameters[0] is long storeId)
            {
                _storeId = storeId;
                GetStoreDetailAsync();
            }
        }

        private void Reset()
        {
            // Resets the form with the smallest pickup option as the pickup time, then refreshes
            // commands whose CanExecute reads Delivery, such as the map command.
            Delivery.Clear(PickupRequestTimeOptions.MinTime);
            CommandHelper.NotifyCanExecuteChanged(this);
        }

        /// <summary>
        /// Also rerun after a pickup-time error, so the options and default time follow the server
        /// again.
        /// </summary>
        private async Task GetStoreDetailAsync()
        {
            IApiResponse<StoreDetail> res = await _storeService.FindStoreDetailAsync(_storeId);
            if (res.IsSuccess)
            {
                _originStoreDetails = res.Data;

                StoreName = _originStoreDetails.Name;
                // A missing flag counts as true, so the phone stays required unless the store
                // explicitly says otherwise.
                Delivery.DestPhoneRequired = _originStoreDetails.DestPhoneRequired.GetValueOrDefault(true);

                // The collection is refilled in place because the property is get-only and the
                // view is bound to this instance.
                PickupRequestTimeOptions.Clear();
                _originStoreDetails.PickupRequestTimeOptions.ForEach(PickupRequestTimeOptions.Add);
                Delivery.RequestedPickUpIn = PickupRequestTimeOptions.MinTime;
            }
            else
            {
                // On failure the popup is closed even when no error is attached, so it never stays
                // open without store details.
                if (res.Error != null)
                {
                    _apiErrorService.ShowMessage(res.Error);
                }
                _navigationService.Remove(this);
            }
        }

        private void SearchAddress()
        {
            // Listens for the address chosen on the search page, using this class's name as the
            // token. The handler maps the address to a StoreAddress and then requests a quote for
            // it.
            WeakReferenceMessenger.Default.Register<GeoAddress, string>(this, GetType().Name, async (r, address) =>
            {
                Delivery.DestAddress = Mapper.Map<StoreAddress>(address);
                await GetOrderQuotesAsync();
            });

            _navigationService.NavigateTo(ViewModelType.SearchGeoAddress);
            // The registration lasts only for the NavigateTo call, so addresses sent after it
            // returns are not received.
            WeakReferenceMessenger.Default.Unregister<GeoAddress, string>(this, GetType().Name);
        }

        private async Task GetOrderQuotesAsync()
        {
            // Nothing can be quoted without an address, for example after a rejected quote has
            // cleared it.
            if (Delivery.DestAddress == null) return;

            IsLoading = true;
            // CurrentPartner.Id.Value throws if the partner id is null, so a partner must be
            // selected before quoting.
            StoreApiResponse<DeliveryQuotes> res = await _storeService.GetDeliveryQuotesAsync(_storeId, _userSettingsService.User.CurrentPartner.Id.Value, Delivery.DestAddress);
            IsLoading = false;

            if (res.IsSuccess)
            {
                Delivery.SetExpectedDeliveryFee(res.Data);
            }
            else if (res.Error != null)
            {
                // The rejected address is dropped together with the old fee, so the form holds no
                // fee that fails to match its address.
                Delivery.DestAddress = null;
                Delivery.ClearExpectedDeliveryFee();

                await HandleStoreError(res);
            }

            // A quote changes Distance, so the map command's enabled state is checked again here.
            CommandHelper.NotifyCanExecuteChanged(this);
        }

        /// <summary>
        /// Distance.Value relies on the command's CanExecute check that a distance is set. The
        /// store addresses come from the details loaded in GetStoreDetailAsync.
        /// </summary>
        private void NavigateMap() =>
            _navigationService.NavigateTo(ViewModelType.StoreDeliveryMap, new StoreDeliveryMapParameters()
            {
                StoreAddress = _originStoreDetails.StoreAddresses,
                DestAddress = Delivery.DestAddress,
                Distance = Delivery.Distance.Value

            });

        /// <summary>
        /// An async void command handler. When validation fails, only the first error message is
        /// shown and no request is sent.
        /// </summary>
        private async void RequestDelivey()
        {
            if (!Delivery.Validate())
            {
                _alertService.ShowError(Delivery.GetFirstErrorMessage());
                return;
            }

            await RequestDeliveyAsync();
        }

        private async Task RequestDeliveyAsync()
        {
            IsLoading = true;
            // The request body is built from Delivery at the moment it is sent.
            StoreApiResponse res = await _storeService.RequestDeliveryAync(_storeId, Delivery.GetDeliveryRequest());
            IsLoading = false;

            if (res.IsSuccess)
            {
                // The completion text places the store name into a resource format string.
                _alertService.ShowMessage(string.Format(Resources.order_creation_completed_format, StoreName), Resources.delivery_request_successful);
                _navigationService.Remove(this);
            }
            else
            {
                await HandleStoreError(res);
            }
        }

        /// <summary>
        /// When the error comes from the PRIME API with a raw error attached, its numeric code
        /// picks the message shown and whether data is reloaded. Every other error goes to the
        /// general error service.
        /// </summary>
        private async Task HandleStoreError(StoreApiResponse res)
        {
            if (res.Error.ErrorCode == ErrorCode.PRIME_API_EXCEPTION && res.Error.RawError != null)
            {
                switch (res.Error.RawError.Code)
                {
                    case 500907:
                        // Shows the Reason from the attached data when it parses, otherwise the
                        // raw message.
                        _alertService.ShowError((res.Error.RawError.Data as JToken)?.ToObject<ReasonErrorDto>()?.Reason
                            ?? res.Error.RawError.Message);
                        break;

                    case 500906:
                        // When the fee data parses, this shows the expected and calculated extra
                        // fees and totals. It then fetches a fresh quote so the form displays the
                        // server's current fee.
                        DeliveryFeeErrorDto deliveryFeeErrorDto = (res.Error.RawError.Data as JToken)?.ToObject<DeliveryFeeErrorDto>();
                        if (deliveryFeeErrorDto != null)
                        {
                            _alertService.ShowError(string.Format(Resources.store_delivery_fee_error, deliveryFeeErrorDto.ExpectedDeliveryFee.TotalExtraFee, deliveryFeeErrorDto.CalculatedDeliveryFee.TotalExtraFee, deliveryFeeErrorDto.ExpectedDeliveryFee.TotalFee, deliveryFeeErrorDto.CalculatedDeliveryFee.TotalFee));
                            await GetOrderQuotesAsync();
                        }
                        else
                        {
                            _alertService.ShowError(res.Error.RawError.Message + "\n\n" + res.Error.RawError.MoreInfo);
                        }
                        break;

                    case 500912:
                        PickupTimeErrorDto pickupTimeErrorDto = (res.Error.RawError.Data as JToken)?.ToObject<PickupTimeErrorDto>();
                        // Unparsed data or an Allowed of 0 shows the generic unavailable message;
                        // any other Allowed value is placed into the pickup-time format. The store
                        // details are then reloaded so the options and default pickup time match
                        // the server.
                        string errorMessage = pickupTimeErrorDto == null || pickupTimeErrorDto.Allowed == 0 ?
                            Resources.store_pickup_unavailable_error :
                            string.Format(Resources.store_pickup_time_error, pickupTimeErrorDto.Allowed);
                        _alertService.ShowError(errorMessage);
                        await GetStoreDetailAsync();
                        break;

                    default:
                        _alertService.ShowError(res.Error.RawError.Message + "\n\n" + res.Error.RawError.MoreInfo);
                        break;
                }
                return;
            }

            _apiErrorService.ShowMessage(res.Error);
        }
    }
}
