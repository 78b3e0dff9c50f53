/*
 * Turns push-notification events into toast popups and plays a sound for new orders.
 * AddEventHandlers subscribes to three events of the notification service, and RemoveEventHandlers
 * undoes exactly those subscriptions, so the two calls belong in pairs to avoid duplicate
 * handlers. Each handler checks the user's popup preference and then calls ShowMessage.
 * ShowMessage fills in the message, duration and level and sets IsPopup last.
 */
using System;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class ToastViewModel : ManagerViewModelBase
    {
        private readonly INotificationService _notificationService;
        private readonly ISoundService _soundService;
        private readonly IUserSettingsService _userSettingsService;

        private string _message;
        private bool _isPopup;
        private TimeSpan _duration;
        private ToastLevel _level;

        public string Message { get { return _message; } set { SetProperty(ref _message, value); } }
        public bool IsPopup { get { return _isPopup; } set { SetProperty(ref _isPopup, value); } }
        public TimeSpan Duration { get { return _duration; } set { SetProperty(ref _duration, value); } }
        public ToastLevel Level { get { return _level; } set { SetProperty(ref _level, value); } }

        public ToastViewModel(INotificationService notificationService, ISoundService soundService, IUserSettingsService userSettingsService)
        {
            _notificationService = notificationService;
            _soundService = soundService;
            _userSettingsService = userSettingsService;
        }

        /// <summary>
        /// Design-mode constructor; outside design mode the services stay null, so the event
        /// methods need the other constructor.
        /// </summary>
        public ToastViewModel()
        {
            if (IsInDesignMode)
            {
                Message = "토스트 메시지입니다.\n새로운 주문이 접수되었습니다.\n확인해주세요";
            }
        }

        public void AddEventHandlers()
        {
            _notificationService.OrderCreated += OnOrderCreated;
            _notificationService.EnforcedAssignmentConfirmed += OnEnforcedAssignmentConfirmed;
            _notificationService.EnforcedAssignmentMcashPendingOccurred += OnEnforcedAssignmentMcashPendingOccurred;
        }
        
        public void RemoveEventHandlers()
        {
            _notificationService.OrderCreated -= OnOrderCreated;
            _notificationService.EnforcedAssignmentConfirmed -= OnEnforcedAssignmentConfirmed;
            _notificationService.EnforcedAssignmentMcashPendingOccurred -= OnEnforcedAssignmentMcashPendingOccurred;
        }

        #region Event
        /// <summary>
        /// IsPopup is set after the text, duration and level, so anything reacting to it sees the
        /// new values. With the defaults a toast lasts 1.5 seconds at Info level.
        /// </summary>
        private void ShowMessage(string message, double durationInSec = 1.5, ToastLevel level = ToastLevel.Info)
        {
            Message = message;
            Duration = TimeSpan.FromSeconds(durationInSec);
            Level = level;
            IsPopup = true;
        }

        private void OnOrderCreated()
        {
            if (_userSettingsService.Preferences.IsUsePopup)
            {
                ShowMessage(Properties.Resources.notification_new_order);
            }
            // The sound plays even when popups are turned off, and it is run on the UI thread.
            UIThreadHelper.RunOnUIThread(() =>
            {
                _soundService.PlayNewOrderSound();
            });
        }

        private void OnEnforcedAssignmentConfirmed(Domain.Model.PushNotification.EnforcedAssignmentConfirmMessage message)
        {
            if (_userSettingsService.Preferences.IsUsePopup)
            {
                // Shown for 2 seconds, a little longer than the 1.5-second new-order toast.
                ShowMessage(message.Summary, 2, ToastLevel.Info);
            }
        }

        private void OnEnforcedAssignmentMcashPendingOccurred(Domain.Model.PushNotification.EnforcedAssignmentMcashPendingMessage message, bool pending)
        {
            // With popups off, neither the pending nor the deduction notice is shown, and no sound
            // is played.
            if (!_userSettingsService.Preferences.IsUsePopup)
            {
                return;
            }

            if (pending)
            {
                // The current partner may be null; its name then becomes null, which string.Format
                // renders as empty text. The deduction branch passes the same five arguments in
                // the same order.
                var msg = string.Format(Properties.Resources.notification_partner_pending_mcash, _userSettingsService.User.CurrentPartner?.Name, message.AgentName, message.StoreName, message.PendingAmount, message.OrderNumber);
                // A pending amount is shown as a warning for 4 seconds, while the deduction notice
                // below uses Info for 3 seconds.
                ShowMessage(msg, 4, ToastLevel.Warn);
            }
            else
            {
                var msg = string.Format(Properties.Resources.notification_partner_deduct_mcash, _userSettingsService.User.CurrentPartner?.Name, message.AgentName, message.StoreName, message.PendingAmount, message.OrderNumber);
                ShowMessage(msg, 3, ToastLevel.Info);
            }
        }
        #endregion
    }
}
