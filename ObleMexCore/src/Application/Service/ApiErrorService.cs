/*
 * Turns API errors into feedback for the user by two routes. The constructor attaches a handler to
 * the library's static ErrorOccurred event. For a 401 status the handler sends an AuthError
 * message to the main and login view models on the UI thread; for any other status it shows the
 * error text through the alert service. ShowMessage takes an ApiError that a caller got back. It
 * maps the error code to a localized message, an optional title and a message-box icon, shows one
 * OK alert and then logs the error.
 */
using System;
using log4net;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;
using CommunityToolkit.Mvvm.Messaging;
using TorviVex;
using TorviVex.Model;

namespace ObleMex.Core.Application.Service
{
    public class ApiErrorService : IApiErrorService
    {
        /// <summary>
        /// The logger is static, so every instance writes to the one logger for this type.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ApiErrorService));

        private readonly IAlertService _alertService;

        public ApiErrorService(IAlertService alertService)
        {
            _alertService = alertService;
            // The event is static, so each instance built adds its own handler, and every API
            // error then reaches the handler of every instance still subscribed.
            Configuration.ErrorOccurred += Configuration_ErrorOccurred;
        }

        /// <summary>
        /// Handles an error raised by the last mile api.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">The <see cref="ErrorEventArgs"/> instance containing the event data.</param>
        private void Configuration_ErrorOccurred(object sender, ErrorEventArgs args)
        {
            // Every error is logged with its exception before any branch runs, whether it ends in
            // navigation or in an alert.
            _logger.Error($"API Error : {args}", args.Exception);
            switch (args.StatusCode)
            {
                // Authorization Error
                case 401:
                    // When a dispatcher is set and the caller is off the UI thread, RunOnUIThread
                    // queues the sends with BeginInvoke. The handler can then return before either
                    // view model gets the message.
                    UIThreadHelper.RunOnUIThread(() =>
                    {
                        // The string is the messenger token, so only recipients registered under
                        // exactly "MainViewModel" or "LoginViewModel" get the message.
                        WeakReferenceMessenger.Default.Send<ViewModelMessage, string>(ViewModelMessage.AuthError, "MainViewModel");
                        WeakReferenceMessenger.Default.Send<ViewModelMessage, string>(ViewModelMessage.AuthError, "LoginViewModel");
                    });
                    break;
                // Every status other than 401 shows the raw ToString of the event args rather than
                // a localized message.
                default:
                    _alertService.ShowError(args.ToString());
                    break;
            }
        }

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="error">The error.</param>
        public void ShowMessage(ApiError error)
        {
            // A null error neither shows an alert nor is logged.
            if (error == null)
            {
                return;
            }

            // These three defaults apply to any case that does not set them. A case that sets only
            // message still gets the generic error icon and a null title.
            var message = Resources.msg_error;
            string title = null;
            var messageBoxImage = System.Windows.MessageBoxImage.Hand;

            switch (error.ErrorCode)
            {
                // Case labels stacked without a body share the next body, so both certification
                // codes show the same text.
                case ErrorCode.CERTIFICATION_REQUIRED:
                case ErrorCode.CERTIFICATION_NOT_FOUND:
                    message = Resources.certification_fail;
                    break;

                case ErrorCode.USER_BECAME_DORMANT:
                    message = Resources.msg_error_login_dormant_user;
                    break;

                case ErrorCode.NOT_ENOUGH_AGENT_MCASH:
                case ErrorCode.NOT_ENOUGH_MCASH_BALANCE:
                    message = Resources.msg_mcash_insufficient_balance;
                    break;
                case ErrorCode.NOT_ENOUGH_MCASH_CHARGE:
                    message = Resources.msg_mcash_impossible_transaction_300;
                    break;

                // Only this case shows the server's own text under a notice title, not a resource
                // string.
                case ErrorCode.MCASH_WITHDRAW_LIMIT_TIME:
                    message = error.Message;
                    title = Resources.notice;
                    break;
                case ErrorCode.INVALID_ACCOUNT_NUMBER:
                    message = Resources.msg_invalid_account_number;
                    title = Resources.notice;
                    break;
                case ErrorCode.MCASH_TRANSFER_NOT_ALLOWED_DUE_TO_MIGRATION:
                    message = Resources.msg_mcash_transfer_not_allowed_due_to_migration;
                    title = Resources.notice;
                    break;

                case ErrorCode.PARTNER_HAS_PENDING_TRANSFER:
                    message = Resources.msg_partner_has_pending_transfer;
                    break;

                // Only this case and order filtering change the icon.
                case ErrorCode.NOT_ALLOW_WITHDRAW:
                    message = Resources.msg_mcash_withdraw_notallow;
                    title = Resources.mcash_withdraw_notallow;
                    messageBoxImage = System.Windows.MessageBoxImage.Exclamation;
                    break;

                case ErrorCode.ORDER_IS_CHANGED:
                    message = Resources.ERROR_CODE_ORDER_IS_CHANGED;
                    break;

                // For these codes the server's Message is shown as it is, even when it is empty,
                // unlike the default branch.
                case ErrorCode.PASSWORD_INCORRECT:
                case ErrorCode.PASSWORD_LENGTH_INVALID:
                case ErrorCode.PASSWORD_CHARACTER_INVALID:
                case ErrorCode.PASSWORD_PATTERN_INVALID:
                case ErrorCode.PASSWORD_SAME_CHAR_REPEATED:
                case ErrorCode.PASSWORD_EQUAL_TO_OLD_ONE:
                case ErrorCode.ORDER_ASSIGNED_TO_RALNOLIN_FRIENDS:
                    message = error.Message;
                    break;

                case ErrorCode.SCHEDULER_IN_PROGRESS_EXIST:
                    message = Resources.msg_scheduler_in_progress_exist;
                    break;

                case ErrorCode.NON_ZERO_BALANCE:
                    message = Resources.msg_mcash_exists_can_not_deleted;
                    break;
                case ErrorCode.ILLEGAL_DELETION:
                    message = Resources.msg_fail_delete_partner;
                    break;

                // The message joins two resources with a newline, so the alert shows them on
                // separate lines.
                case ErrorCode.NOT_ABLE_TO_USE_ORDER_FILTERING:
                    title = Resources.partner_not_use_order_filtering;
                    message = Resources.not_use_order_filtering + "\n" + Resources.msg_contact_vcc;
                    messageBoxImage = System.Windows.MessageBoxImage.Asterisk;
                    break;

                // 에러영역
                case ErrorCode.GEO_SERVICE_API_ERROR:
                    message = Resources.geo_service_api_error_guide;
                    break;
                case ErrorCode.ORDER_DESTINATION_UPDATE_ERROR:
                    message = Resources.order_destination_update_error_guide;
                    break;
                case ErrorCode.INQUIRY_EXTRA_CHARGE_ERROR:
                    message = Resources.inquiry_extra_charge_error_guide;
                    break;
                case ErrorCode.CAN_NOT_CHECK_STORE_BECAUSE_NOT_FOUND_POINT_ACCOUNT:
                    title = Resources.error;
                    message = Resources.store_point_balance_error;
                    break;

                case ErrorCode.INTERNAL_SERVER_ERROR:
                    title = Resources.error;
                    message = Resources.internal_server_error_message;
                    break;

                // An unmapped code shows the server's message when it has one, and falls back to
                // the generic msg_error when the message is null or empty.
                default:
                    if (!string.IsNullOrEmpty(error.Message))
                    {
                        message = error.Message;
                    }
                    break;
            }

            // The alert comes first and the log entry follows, so the entry is written only once
            // the alert call returns.
            _alertService.ShowMessage(message, title, messageBoxImage, System.Windows.MessageBoxButton.OK, false);
            _logger.Error(error);
        }
    }
}
