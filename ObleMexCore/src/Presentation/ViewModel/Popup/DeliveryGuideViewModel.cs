/*
 * Backs a popup that shows the overload and delivery guide text for one order. SetParameters
 * stores the order id, and OnLoaded fetches the text only when an id was given. Closing removes
 * the popup from navigation.
 */
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using static log4net.LogManager;
using ILog = log4net.ILog;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class DeliveryGuideViewModel : ManagerViewModelBase
    {
        #region Injects

        private long? _orderId;

        private readonly IOrderService _orderService;

        private readonly INavigationService _navigationService;

        private readonly IAlertService _alertService;

        #endregion

        #region Properties

        private string _deliveryGuide;

        public string DeliveryGuide
        {
            get => _deliveryGuide;
            set => SetProperty(ref _deliveryGuide, value);
        }
        #endregion
        
        #region Constructors

        public DeliveryGuideViewModel(IOrderService orderService, INavigationService navigationService, IAlertService alertService)
        {
            _orderService = orderService;
            _navigationService = navigationService;
            _alertService = alertService;
        }

        #endregion

        public override void SetParameters(params object[] parameters)
        {
            // Only the first parameter is read. The as long? conversion yields null for anything
            // that is not a boxed long, such as a boxed int 5, and then nothing is loaded.
            if (parameters != null
                && parameters.Length > 0)
            {
                _orderId = parameters[0] as long?;
            }
        }

        #region Lifecycles

        protected override void OnLoaded()
        {
            if (_orderId.HasValue)
            {
                GetOverloadAndDeliveryGuide();
            }
        }
        
        protected override void OnClosed()
        {
            _navigationService.Remove(this);
        }

        public async void GetOverloadAndDeliveryGuide()
        {
            // GetValueOrDefault sends 0 when no order id is stored. This can only happen if this
            // public method is called other than through OnLoaded.
            var orderApiResponse = await _orderService.GetOrderOverloadAndDeliveryGuideAsync(_orderId.GetValueOrDefault());
            if (orderApiResponse.IsSuccess)
            {
                // Blank or whitespace text is replaced by the empty-information resource. A failed
                // response leaves DeliveryGuide unchanged and shows no alert.
                DeliveryGuide = string.IsNullOrWhiteSpace(orderApiResponse.Data) ? Properties.Resources.empty_information : orderApiResponse.Data;
            }
        }


        #endregion
        
        [NotPresenter] private static readonly ILog _logger = GetLogger(typeof(DeliveryGuideViewModel));
        
    }
}
