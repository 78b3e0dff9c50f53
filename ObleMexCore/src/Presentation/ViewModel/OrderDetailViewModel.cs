/*
 * Loads one order's detail for display and lets a manager edit its notes, destination company name
 * and destination address. SetParameters receives the order id and starts InitializeAsync, which
 * fetches the order, a pricing plan name and the payment history in turn, then derives
 * CanAccessAllFees and CanEdit from the user settings. Each edit goes through the order service,
 * then RefreshAfterUpdate sends analytics and refresh messages and reloads the detail. Messenger
 * tokens equal to view-model names link this class with MonitoringViewModel and MainViewModel: it
 * listens under its own name for refresh requests and, on close, tells the monitoring view which
 * order to refresh.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// SetProperty, IsInDesignMode and the SetParameters and OnClosed hooks overridden below come
    /// from the base type.
    /// </summary>
    public class OrderDetailViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OrderDetailViewModel));

        private readonly IOrderService _orderService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        private bool _isLoading;
        private bool _canEdit;
        /// <summary>
        /// Starts as an empty Order so bindings and CreateDesignData have an object before the
        /// first load; after a failed fetch it can become null, which is why later reads use
        /// Order?.
        /// </summary>
        private Order _order = new Order();
        private string _pricingPlanName;
        private List<PaymentHistory> _paymentHistoryList;
        private bool _canAccessAllFees;
        /// <summary>
        /// Each command is created on first get and cached, so every binding sees one instance
        /// whose CanExecute is re-queried through CommandHelper when CanEdit changes.
        /// </summary>
        private ICommand _updateDestCompanyNameCommand;
        private ICommand _updateNotesCommand;
        private ICommand _showDeliveryGuideCommand;
        private ICommand _updateDestAddressCommand;

        public bool IsLoading
        {
            get { return _isLoading; }
            private set { SetProperty(ref _isLoading, value); }
        }
        public bool CanEdit
        {
            get { return _canEdit; }
            private set
            {
                // SetProperty returns true only when the value actually changed, so command states
                // are re-evaluated only on a real change of edit rights.
                if (SetProperty(ref _canEdit, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }
        public Order Order
        {
            get { return _order; }
            private set { SetProperty(ref _order, value); }
        }
        public string PricingPlanName
        {
            get { return _pricingPlanName; }
            private set { SetProperty(ref _pricingPlanName, value); }
        }
        public List<PaymentHistory> PaymentHistoryList
        {
            get { return _paymentHistoryList; }
            private set { SetProperty(ref _paymentHistoryList, value); }
        }
        /// <summary>
        /// Becomes true during load for every manager type except OPERATOR, and true in design
        /// data.
        /// </summary>
        public bool CanAccessAllFees
        {
            get { return _canAccessAllFees; }
            set { SetProperty(ref _canAccessAllFees, value); }
        }
        public ICommand UpdateDestCompanyNameCommand
        {
            get
            {
                return _updateDestCompanyNameCommand ??
                    (_updateDestCompanyNameCommand = new RelayCommand(UpdateDestCompanyName, () => CanEdit));
            }
        }
        public ICommand UpdateNotesCommand
        {
            get
            {
                return _updateNotesCommand ??
                    (_updateNotesCommand = new RelayCommand(UpdateNotes, () => CanEdit));
            }
        }
        public ICommand ShowDeliveryGuideCommand
        {
            get
            {
                // Has no CanExecute predicate, so the delivery guide stays reachable whatever
                // CanEdit is; the order id is the navigation parameter.
                return _showDeliveryGuideCommand ??
                    (_showDeliveryGuideCommand = new RelayCommand(() => _navigationService.NavigateTo(ViewModelType.DeliveryGuide, Order.Id)));
            }
        }
        public ICommand UpdateDestAddressCommand
        {
            get
            {
                // Enabled only when editing is allowed and the order is neither CANCELED nor
                // DELIVERED; for example CanEdit true with status DELIVERED leaves the command
                // disabled.
                return _updateDestAddressCommand ??
                    (_updateDestAddressCommand = new RelayCommand(
                        UpdateDestAddress,
                        () => CanEdit && Order.Status != OrderStatus.CANCELED && Order.Status != OrderStatus.DELIVERED));
            }
        }

        public OrderDetailViewModel(IOrderService orderService, IUserSettingsService userSettingsService, INavigationService navigationService, IAlertService alertService, IApiErrorService apiErrorService)
        {
            _orderService = orderService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;

            // Only IdMessages sent with the token nameof(OrderDetailViewModel) reach this
            // instance; the handler reads m.Id.Value, so a message without an id throws inside the
            // handler. OnClosed removes this registration.
            WeakReferenceMessenger.Default.Register<IdMessage, string>(this, nameof(OrderDetailViewModel), (r, m) => ReceiveRefreshMessage(m.Id.Value));
        }
        /// <summary>
        /// Exists only for the XAML designer; at run time it throws DesignTimeConstructorException,
        /// so the constructor taking services is the one to use.
        /// </summary>
        public OrderDetailViewModel()
        {
            if (IsInDesignMode)
            {
                CreateDesignData();
                return;
            }
            throw new DesignTimeConstructorException();
        }

        public override void SetParameters(params object[] parameters)
        {
            // Loading starts only when the first parameter is a boxed long: passing 42L loads
            // order 42, while an int 42, null, or an empty array leaves the empty Order in place.
            if (parameters != null && parameters.Length > 0)
            {
                object id = parameters[0];
                if (id is long)
                {
                    long orderId = (long)id;
                    // Not awaited; InitializeAsync catches and reports its own exceptions.
                    InitializeAsync(orderId);
                }
            }
        }

        private async Task InitializeAsync(long orderId)
        {
            // IsLoading stays true across all awaited calls and is cleared in finally even when a
            // step throws.
            IsLoading = true;

            try
            {
                // Order has to be assigned first because GetPricingPlanAsync and
                // GetPaymentHistoryAsync both read it.
                Order = await GetOrderAsync(orderId);
                CanAccessAllFees = _userSettingsService.User.ManagerType != ManagerType.OPERATOR;
                PricingPlanName = await GetRegionalFixedPricingPolicyAsync(orderId);

                // The regional fixed pricing policy name wins; the general pricing plan is fetched
                // only when that name is null, empty or whitespace.
                if (string.IsNullOrWhiteSpace(PricingPlanName))
                {
                    PricingPlanName = await GetPricingPlanAsync();
                }

                PaymentHistoryList = await GetPaymentHistoryAsync();
                // Set last, so edit commands change state only after every fetch has finished; if
                // an earlier step throws, CanEdit keeps its previous value.
                CanEdit = MethodHelper.CheckMonitoringPartner(_userSettingsService, Order?.MonitoringPartnerId);
            }
            catch (Exception ex)
            {
                _alertService.ShowError(ex);
                _logger.Error(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }
        /// <summary>
        /// Tells the monitoring view to refresh this order, then unregisters so later refresh
        /// messages no longer reach this instance; the send is skipped when no order id was loaded.
        /// </summary>
        protected override void OnClosed()
        {
            if (Order?.Id != null)
            {
                WeakReferenceMessenger.Default.Send(new IdMessage(Order.Id), nameof(MonitoringViewModel));
            }
            WeakReferenceMessenger.Default.Unregister<IdMessage, string>(this, nameof(OrderDetailViewModel));
        }

        private void ReceiveRefreshMessage(long orderId)
        {
            // Refresh messages for other orders are ignored, and so are all messages while Order
            // is null, since the comparison is then false.
            if (Order?.Id == orderId)
            {
                InitializeAsync(orderId);
            }
        }

        /// <summary>
        /// The Get helpers share one pattern: on a failed response they show the API error and
        /// return null instead of throwing, so loading carries on with the value missing.
        /// </summary>
        private async Task<Order> GetOrderAsync(long orderId)
        {
            var response = await _orderService.GetOrderDetailAsync(orderId);
            if (response.IsSuccess)
            {
                return response.Data;
            }
            _apiErrorService.ShowMessage(response.Error);
            return null;
        }
        private async Task<string> GetPricingPlanAsync()
        {
            var response = await _orderService.PricingPlanAsync();
            if (response.IsSuccess)
            {
                var plans = response.Data;
                // Picks the plan whose DeliveryClassId matches the order's delivery class, else
                // the first plan; with plans for classes 1 and 2 and an order of class 3, plan 1's
                // name is shown, and an empty list gives null.
                var plan = plans.FirstOrDefault(p => p.DeliveryClassId == Order.DeliveryClass) ?? plans.FirstOrDefault();
                return plan?.DeliveryClassName;
            }
            _apiErrorService.ShowMessage(response.Error);
            return null;
        }
        private async Task<string> GetRegionalFixedPricingPolicyAsync(long orderId)
        {
            var response = await _orderService.GetRegionalFixedPricingPolicyAsync(orderId);
            if (response.IsSuccess)
            {
                var data = response.Data;
                return data?.PricingPolicyName;
            }
            _apiErrorService.ShowMessage(response.Error);
            return null;
        }
        private async Task<List<PaymentHistory>> GetPaymentHistoryAsync()
        {
            // GetValueOrDefault sends 0 when the order has no id.
            var response = await _orderService.GetOrderPayHistoryAppendResultAsync(Order.Id.GetValueOrDefault());
            if (response.IsSuccess)
            {
                return response.Data?.ToList();
            }
            _apiErrorService.ShowMessage(response.Error);
            return null;
        }
        /// <summary>
        /// Returns false when there is no order id, when the call fails, or when the server reports
        /// the update unavailable; the server's reason is shown only when it is not blank.
        /// </summary>
        private async Task<bool> CheckDestAddressUpdateAvailableAsync()
        {
            if (Order?.Id == null)
            {
                return false;
            }
            var response = await _orderService.GetDestinationUpdateAvailabilityAsync(Order.Id.Value);
            if (response.IsSuccess)
            {
                var data = response.Data;
                if (data.IsAvailable)
                {
                    return true;
                }
                if (!string.IsNullOrWhiteSpace(data.Message))
                {
                    _alertService.ShowError(data.Message);
                }
                return false;
            }
            _apiErrorService.ShowMessage(response.Error);
            return false;
        }

        /// <summary>
        /// Async void because it is a RelayCommand action; the try/catch keeps exceptions from
        /// escaping it. Checks run in order: expired destination info, delivery type for channel
        /// orders, then server availability, and only if all pass does it navigate, passing the
        /// whole Order.
        /// </summary>
        private async void UpdateDestAddress()
        {
            try
            {
                // DestInfoExpired is compared with true, so null counts as not expired.
                if (Order.DestInfoExpired == true)
                {
                    _alertService.ShowError(Resources.dest_info_expired_guide);
                    return;
                }
                // Only orders with an applicant channel are checked here; when the display type is
                // one of the two express types named below, an informational message naming the
                // type is shown and the edit stops, while any other type falls through to the
                // server check.
                if (Order.ApplicantOrderChannel != null)
                {
                    var displayDeliveryType = Order.DisplayDeliveryType;
                    string displayDeliveryName = null;
                    if (displayDeliveryType == DisplayDeliveryType.RalvavioExpress)
                    {
                        displayDeliveryName = Resources.ralvavio_express;
                    }
                    else
                    {
                        if (displayDeliveryType == DisplayDeliveryType.RalvavioExpressDirect)
                        {
                            // The second express type takes its name from the enum's localized
                            // description, while the first uses a fixed resource string.
                            displayDeliveryName = EnumExtension.GetLocalizedDescription(displayDeliveryType);
                        }
                    }

                    // An empty localized description also falls through to the server check rather
                    // than blocking.
                    if (!string.IsNullOrEmpty(displayDeliveryName))
                    {
                        _alertService.ShowMessage(
                            string.Format(Resources.order_destination_unmodified_message_format, displayDeliveryName));
                        return;
                    }
                }

                var isAvailable = await CheckDestAddressUpdateAvailableAsync();
                if (!isAvailable)
                {
                    return;
                }

                _navigationService.NavigateTo(ViewModelType.DestAddressChange, Order);
            }
            catch (Exception ex)
            {
                _alertService.ShowError(ex);
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Sends the current Order.Notes text. Even when the response fails, the monitoring menu
        /// message and RefreshAfterUpdate still run, so the reload shows whatever the server now
        /// holds.
        /// </summary>
        private async void UpdateNotes()
        {
            IsLoading = true;
            try
            {
                var response = await _orderService.UpdateNotesAsync(Order.Id.GetValueOrDefault(), Order.Notes);
                if (!response.IsSuccess)
                {
                    _apiErrorService.ShowMessage(response.Error);
                }

                WeakReferenceMessenger.Default.Send(MainMenuMessage.Monitoring, nameof(MainViewModel));
                // The string becomes the analytics action label for this kind of update.
                RefreshAfterUpdate("배송메시지");
            }
            catch (Exception ex)
            {
                // Order is null after a failed reload; the error is shown and logged as on load.
                _alertService.ShowError(ex);
                _logger.Error(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }
        private async void UpdateDestCompanyName()
        {
            IsLoading = true;
            try
            {
                // The name sent is whatever DestLocation.CompanyName holds when the command runs;
                // a failed response still leads to the monitoring message and reload below.
                var destCompanyName = Order.DestLocation.CompanyName;

                var response = await _orderService.UpdateDestCompanyNameAsync(Order.Id.GetValueOrDefault(), destCompanyName);
                if (!response.IsSuccess)
                {
                    _apiErrorService.ShowMessage(response.Error);
                }

                WeakReferenceMessenger.Default.Send(MainMenuMessage.Monitoring, nameof(MainViewModel));
                RefreshAfterUpdate("도착지명");
            }
            catch (Exception ex)
            {
                _alertService.ShowError(ex);
                _logger.Error(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Sends the analytics event, asks the monitoring view to refresh this order, then reloads
        /// the detail. Order.Id.Value is read synchronously, so a null id throws into the calling
        /// command's catch.
        /// </summary>
        private void RefreshAfterUpdate(string gaAction)
        {
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Order_Update, gaAction));
            WeakReferenceMessenger.Default.Send(new IdMessage(Order.Id), nameof(MonitoringViewModel));
            InitializeAsync(Order.Id.Value);
        }

        /// <summary>
        /// Fills Order, PaymentHistoryList and PricingPlanName with fixed values and sets CanEdit
        /// and CanAccessAllFees to true, so the designer shows editable controls and every fee row.
        /// </summary>
        private void CreateDesignData()
        {
            Order.Status = OrderStatus.SUBMITTED;
            Order.ApplicantDeliveryNumber = "1111ApplicantDeliver";
            Order.ApplicantOrderNumber = "1111ApplicantOrder";
            Order.Number = "20180314191347#1903";
            Order.MonitoringPartnerName = "관제지점";
            Order.DisplayDeliveryType = DisplayDeliveryType.RalvavioExpress;

            Order.Distance =  1500.35;

            // Times are offsets from DateTime.Now, so their order holds whenever the designer
            // renders: submitted 7 days 7 hours ago, canceled 6 days 6 hours ago, delivered 1 day
            // 1 hour ago, assigned now.
            Order.EnforcedAssignmentConfirmAt = DateTime.Now.AddHours(5);
            Order.EnforcedAssignmentStatus = EnforcedAssignmentStatus.CONFIRM;
            Order.SubmittedAt = DateTime.Now.AddDays(-7).AddHours(-7);
            Order.AssignedAt = DateTime.Now;
            Order.InitialRequestedPickupAt = DateTime.Now.AddDays(-5).AddHours(-5);
            Order.LastPickupAdjustment = DateTime.Now.AddDays(-4).AddHours(-3);
            Order.PickedUpAt = DateTime.Now.AddDays(-3).AddHours(-3);
            Order.ExpectedAt = DateTime.Now.AddDays(-2).AddHours(-2);
            Order.DeliveredAt = DateTime.Now.AddDays(-1).AddHours(-1);
            Order.CanceledAt = DateTime.Now.AddDays(-6).AddHours(-6);
            Order.OriginLocation = new Location
            {
                CompanyName = "주식회사 샘플1",
                Contact = new Contact
                {
                    Name = "샘플1",
                    PhoneNumber1 = "1263808001"
                },
                Address = new OrderAddress
                {
                    BaseAddress = "서울특별시 예시구 예시동 1-1 예시빌딩",
                    BunjiAddress = "서울특별시 예시구 예시동 1-1 예시빌딩",
                    RoadAddress = "서울특별시 예시구 예시대로 1, 예시빌딩",
                }
            };
            Order.DestLocation = new Location
            {
                CompanyName = "주식회사 샘플2",
                Contact = new Contact
                {
                    Name = "샘플2",
                    PhoneNumber1 = "2263808002"
                },
                Address = new OrderAddress
                {
                    BaseAddress = "서울특별시 예시구 예시동 1-1 예시빌딩",
                    BunjiAddress = "서울특별시 예시구 예시동 1-1 예시빌딩",
                    RoadAddress = "서울특별시 예시구 예시대로 1, 예시빌딩",
                }
            };
            Order.Agent = new AssignedAgent()
            {
                Name = "홍길동",
                Number = "A01A15A01001012",
                Contact = new Contact
                {
                    PhoneNumber1 = "01012342580",
                }
            };
            Order.ManagementPartnerName = "관리지점";
            Order.Notes = "금번 발생한 사항은 당사 서버 장애로 인해 서비스 지연 및 일시 중단 상황이 발생하였습니다. 장애 시간 동안 어려움 겪으셨을 지점 대표님 및 라이더님들께 죄송하다는 말씀 드립니다. 시스템 이슈로 장애 대응에 전력을 기울여 조치하였습니다만, 결과적으로 심려 쓰이게 만들어 다시 한 번 진심으로 죄송하다는 말씀 드립니다.";
            Order.AgentPurchasePermit = false;
            Order.ClientChargePayTime = ClientChargePayTime.AtDestination;
            Order.BillingAmountPayMethod = BillingAmountPayMethod.CASH;
            Order.ClientCharge = 10000;
            Order.BillingAmount = 10000;
            Order.PaymentFinished = true;
            // Two identical entries, each a canceled credit-card payment of 123400 with both card
            // and cash receipt details filled.
            PaymentHistoryList = new List<PaymentHistory>()
            {
                new PaymentHistory
                {
                    CreatedAt = DateTime.Now.AddSeconds(-280),
                    CanceledAt = DateTime.Now,
                    CashReceiptInfo = new CashReceiptInfo()
                    {
                        ApprovalDate = DateTime.Today,
                        ApprovalNumber = "12340123",
                        PaymentRelayType = PaymentRelayType.VAN
                    },
                    CreditCardApprovalInfo = new CreditCardApprovalInfo()
                    {
                          ApprovalDate = DateTime.Today,
                          ApprovalNumber = "99998888",
                          CardCompany= "삼성카드",
                          CardNumber = "123456"
                    },
                    PayMethod = PayMethod.CREDITCARD,
                    PaymentStatus = PaymentStatus.CANCELED,
                    Amount = 123400,
                    Notes = "메시지입니다",
                    ModifiedbyAdminBy = "관리자수정"
                },
                new PaymentHistory
                {
                    CreatedAt = DateTime.Now.AddSeconds(-280),
                    CanceledAt = DateTime.Now,
                    CashReceiptInfo = new CashReceiptInfo()
                    {
                        ApprovalDate = DateTime.Today,
                        ApprovalNumber = "12340123",
                        PaymentRelayType = PaymentRelayType.VAN
                    },
                    CreditCardApprovalInfo = new CreditCardApprovalInfo()
                    {
                          ApprovalDate = DateTime.Today,
                          ApprovalNumber = "99998888",
                          CardCompany= "삼성카드",
                          CardNumber = "123456"
                    },
                    PayMethod = PayMethod.CREDITCARD,
                    PaymentStatus = PaymentStatus.CANCELED,
                    Amount = 123400,
                    Notes = "메시지입니다",
                    ModifiedbyAdminBy = "관리자수정"
                }
            };
            PricingPlanName = "기본 표준요금제";
            Order.MonitoringFee = 3000;
            Order.ManagementFee = 2000;
            Order.AgentFee = 1502;

            Order.BaseCharge = 2000;
            // Fifteen extra charge items; ExtraCharge below is set on its own and is not computed
            // from this list.
            Order.ExtraChargeItemList = new List<ExtraChargeItem>()
            {
                new ExtraChargeItem { Title = "기상할증", Charge = 500 },
                new ExtraChargeItem { Title = "기상할증1", Charge = 1500 },
                new ExtraChargeItem { Title = "기상할증2", Charge = 2500 },
                new ExtraChargeItem { Title = "기상할증3", Charge = 3500 },
                new ExtraChargeItem { Title = "기상할증4", Charge = 3500 },
                new ExtraChargeItem { Title = "기상할증5", Charge = 4500 },
                new ExtraChargeItem { Title = "기상할증6", Charge = 5500 },
                new ExtraChargeItem { Title = "기상할증7", Charge = 6500 },
                new ExtraChargeItem { Title = "기상할증8", Charge = 7500 },
                new ExtraChargeItem { Title = "기상할증9", Charge = 8500 },
                new ExtraChargeItem { Title = "기상할증0", Charge = 9500 },
                new ExtraChargeItem { Title = "기상할증11", Charge = 12500 },
                new ExtraChargeItem { Title = "기상할증12", Charge = 11500 },

                new ExtraChargeItem { Title = "평택지역할증", Charge = 1000 },
                new ExtraChargeItem { Title = "가나다라마바사아자차카할증", Charge = 100000 },
            };
            Order.ExtraCharge = 6000;

            CanEdit = true;
            CanAccessAllFees = true;
            // Gives the view a non-null, empty PartnerSubmitOrderInfo.
            Order.PartnerSubmitOrderInfo = new PartnerSubmitOrderInfo();
        }
    }
}
