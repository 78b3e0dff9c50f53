/*
 * Lets a manager move one order to a different status, or cancel a partner-submitted order, from a
 * popup. SetParameters takes the order, stores it, and sets one visibility flag per target status
 * from the current status, plus the cancel flag when the permission rules allow. The two commands
 * share IsUpdating, which disables both while a request is in flight. Both paths end in
 * HandleResponse. On success it sends an analytics event, sends the order id to the monitoring
 * recipient and closes the popup; on failure it shows the API error.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class ChangeOrderStatusViewModel : ManagerViewModelBase
    {
        private readonly IOrderService _orderService;
        private readonly INavigationService _navigationService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly IAlertService _alertService;
        #region Properties

        /// <summary>
        /// Set only by SetParameters; both commands dereference it and its Id, so they rely on
        /// SetParameters having received an Order first.
        /// </summary>
        private Order _order;

        private bool _isUpdating;
        public bool IsUpdating
        {
            get => _isUpdating;
            set
            {
                // SetProperty returns true only on an actual change, so can-execute is re-queried
                // once per transition, enabling or disabling both commands together.
                if (SetProperty(ref _isUpdating, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// Each IsVisible* flag controls the button for moving to that status; SetParameters
        /// assigns them as a group based on the current status.
        /// </summary>
        private bool _isVisibleAwaiting;
        public bool IsVisibleAwaiting
        {
            get => _isVisibleAwaiting;
            set => SetProperty(ref _isVisibleAwaiting, value);
        }

        private bool _isVisibleSubmitted;
        public bool IsVisibleSubmitted
        {
            get => _isVisibleSubmitted;
            set => SetProperty(ref _isVisibleSubmitted, value);
        }

        private bool _isVisibleAssigned;
        public bool IsVisibleAssigned
        {
            get => _isVisibleAssigned;
            set => SetProperty(ref _isVisibleAssigned, value);
        }

        private bool _isVisiblePickedUp;
        public bool IsVisiblePickedUp
        {
            get => _isVisiblePickedUp;
            set => SetProperty(ref _isVisiblePickedUp, value);
        }

        private bool _isVisibleDelivered;
        public bool IsVisibleDelivered
        {
            get => _isVisibleDelivered;
            set => SetProperty(ref _isVisibleDelivered, value);
        }

        /// <summary>
        /// Stays false unless the cancel rule in SetParameters turns it on; no status case touches
        /// it.
        /// </summary>
        private bool _isVisibleCanceled;
        public bool IsVisibleCanceled
        {
            get => _isVisibleCanceled;
            set => SetProperty(ref _isVisibleCanceled, value);
        }

        #endregion

        #region Commands

        private ICommand _changeOrderStatusCommand;
        public ICommand ChangeOrderStatusCommand => _changeOrderStatusCommand ?? (_changeOrderStatusCommand = new RelayCommand<OrderStatus>(ChangeOrderStatus, _ => !IsUpdating));

        private ICommand _cancelPartnerSubmitOrderCommand;
        public ICommand CancelPartnerSubmitOrderCommand => _cancelPartnerSubmitOrderCommand ?? (_cancelPartnerSubmitOrderCommand = new RelayCommand(CancelPartnerSubmitOrder, () => !IsUpdating));

        #endregion

        public ChangeOrderStatusViewModel(IOrderService orderService, INavigationService navigationService,
            IUserSettingsService userSettingsService, IAlertService alertService)
        {
            _orderService = orderService;
            _navigationService = navigationService;
            _userSettingsService = userSettingsService;
            _alertService = alertService;
        }

        /// <summary>
        /// Designer-only constructor that shows five status buttons with sample visibility; at run
        /// time it throws DesignTimeConstructorException.
        /// </summary>
        public ChangeOrderStatusViewModel()
        {
            if (IsInDesignMode)
            {
                IsVisibleAwaiting = true;
                IsVisibleSubmitted = true;
                IsVisibleAssigned = true;
                IsVisiblePickedUp = true;
                IsVisibleDelivered = true;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            // Calls with no arguments, or with a first argument that is not an Order, are ignored
            // and leave every flag unchanged.
            if (parameters?.Length > 0 && parameters[0] is Order order)
            {
                _order = order;

                // The button for the order's current status is hidden in every case. Example: an
                // ASSIGNED order shows Awaiting, Submitted and PickedUp, and hides Assigned and
                // Delivered. A status without a case here, such as CANCELED, leaves the flags as
                // they were.
                switch (order.Status)
                {
                    case OrderStatus.AWAITING:
                        IsVisibleAwaiting = false;
                        IsVisibleSubmitted = true;
                        IsVisibleAssigned = false;
                        IsVisiblePickedUp = false;
                        IsVisibleDelivered = false;
                        break;
                    case OrderStatus.SUBMITTED: // 접수완료: 접수대기로 배차상태 변경만 가능
                        IsVisibleAwaiting = true;
                        IsVisibleSubmitted = false;
                        IsVisibleAssigned = false;
                        IsVisiblePickedUp = false;
                        IsVisibleDelivered = false;
                        break;
                    case OrderStatus.ASSIGNED:
                        IsVisibleAwaiting = true;
                        IsVisibleSubmitted = true;
                        IsVisibleAssigned = false;
                        IsVisiblePickedUp = true;
                        IsVisibleDelivered = false;
                        break;
                    case OrderStatus.PICKED_UP:
                        IsVisibleAwaiting = false;
                        IsVisibleSubmitted = true;
                        IsVisibleAssigned = true;
                        IsVisiblePickedUp = false;
                        IsVisibleDelivered = true;
                        break;
                    case OrderStatus.DELIVERED:
                        IsVisibleAwaiting = false;
                        IsVisibleSubmitted = true;
                        IsVisibleAssigned = false;
                        IsVisiblePickedUp = true;
                        IsVisibleDelivered = false;
                        break;
                }

                // Cancel is offered only when all of these hold: the order came from a partner
                // submission; the user has the partner-submit permission or is ADMIN;
                // MethodHelper.IsCurrentPartnerOrAdmin accepts the order's monitoring partner; and
                // the order is not DELIVERED.
                if (_order.IsPartnerSubmitOrder && (_userSettingsService.User.HasPartnerSubmitOrderPermission || _userSettingsService.User.ManagerType == ManagerType.ADMIN)
                    && MethodHelper.IsCurrentPartnerOrAdmin(_order.MonitoringPartnerId) && order.Status != OrderStatus.DELIVERED)
                {
                    IsVisibleCanceled = true;
                }
            }
        }

        /// <summary>
        /// Runs as an async void command handler. IsUpdating is raised first, so both commands are
        /// disabled for the whole operation, including the confirmation step.
        /// </summary>
        private async void ChangeOrderStatus(OrderStatus status)
        {
            IsUpdating = true;

            // Confirmation is asked only when moving back to AWAITING or SUBMITTED an order that
            // carries a partner extra charge. It also applies only to a user with extra-charge
            // permission whose current partner is the order's monitoring partner. Declining closes
            // the popup without calling the service.
            if (_order.IsExtraChargedByPartner && _userSettingsService.User.HasExtraChargePermission && _userSettingsService.User.CurrentPartner?.Id == _order.MonitoringPartnerId
                && (status == OrderStatus.AWAITING || status == OrderStatus.SUBMITTED))
            {
                var message = string.Format(Resources.order_status_change_message_format, status.GetLocalizedDescription());
                if (!_alertService.ShowQuestion(message, Resources.order_status_change))
                {
                    _navigationService.Remove(this);

                    return;
                }
            }

            // Id.Value assumes the stored order already has an id.
            var res = await _orderService.ChangeStatusAsync(_order.Id.Value, status);

            HandleResponse(status, res);

            IsUpdating = false;
        }

        private async void CancelPartnerSubmitOrder()
        {
            IsUpdating = true;

            var res = await _orderService.CancelPartnerSubmitOrderAsync(_order.Id.Value);

            HandleResponse(OrderStatus.CANCELED, res);

            IsUpdating = false;
        }

        /// <summary>
        /// Shared by both commands. The status serves only as the analytics label, which is
        /// CANCELED for the cancel path. A failed response with no Error object does nothing and
        /// leaves the popup open.
        /// </summary>
        private void HandleResponse(OrderStatus status, Application.Model.Interface.IApiResponse res)
        {
            if (res.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Monitoring_OrderStatusChanged, status.ToString(), null, 0L));

                // The order id goes to recipients registered with the "MonitoringViewModel" string
                // token before the popup is removed.
                WeakReferenceMessenger.Default.Send(new IdMessage(_order.Id), "MonitoringViewModel");

                _navigationService.Remove(this);
            }
            else if (res.Error != null)
            {
                _alertService.ShowMessage(res.Error.Message, Resources.change_order_status, MessageBoxImage.Warning);
            }
        }
    }
}
