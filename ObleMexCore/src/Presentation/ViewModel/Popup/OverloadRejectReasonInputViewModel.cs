/*
 * A popup for entering the reason a partner rejects an agent's overload request. SetParameters
 * stores the request id. The reject command asks for confirmation, sends the rejection with
 * Reason, and shows the outcome. It then always sends a RefreshMessage to
 * ExtraChargeOverloadViewModel and closes. The message carries the request id, except when the
 * server reports that the agent already cancelled the request, in which case its Id is cleared.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class OverloadRejectReasonInputViewModel : ManagerViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IOverloadService _overloadService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Remains 0 unless SetParameters receives a boxed long. A boxed int does not match the
        /// long pattern.
        /// </summary>
        private long _requestId;

        private string _reason;
        public string Reason { get => _reason; set => SetProperty(ref _reason, value); }

        private bool _isLoading;
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        private ICommand _rejectRequestCommand;
        public ICommand RejectRequestCommand => _rejectRequestCommand ??=
            new RelayCommand(async () => await RejectRequestAsync());

        public OverloadRejectReasonInputViewModel(
            INavigationService navigationService,
            IOverloadService overloadService,
            IAlertService alertService,
            IApiErrorService apiErrorService)
        {
            _navigationService = navigationService;
            _overloadService = overloadService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
        }

        public OverloadRejectReasonInputViewModel()
        {
            if (IsInDesignMode)
            {
                Reason = "과적 사유 입력란";
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            if (parameters is { Length: > 0 })
            {
                if (parameters[0] is long requestId)
                {
                    _requestId = requestId;
                }
            }
        }

        private async Task RejectRequestAsync()
        {
            // Declining the confirmation leaves the popup open and sends nothing.
            if (_alertService.ShowQuestion(Properties.Resources.overload_reject_confirm_guide))
            {
                IsLoading = true;
                var apiResponse = await _overloadService.RejectOverloadRequestAsync(_requestId, Reason);
                IsLoading = false;
                // Built before the outcome is known so that the error branch can clear its Id.
                var refreshMessage = new RefreshMessage(_requestId);
                if (apiResponse.IsSuccess)
                {
                    _alertService.ShowMessage(
                        Properties.Resources.overload_rejected_guide,
                        null,
                        MessageBoxImage.Asterisk,
                        MessageBoxButton.OK);
                }
                else if (apiResponse.Error is not null)
                {
                    _apiErrorService.ShowMessage(apiResponse.Error);
                    if (apiResponse.Error.ErrorCode == ErrorCode.OVERLOAD_CANCELED_BY_AGENT)
                    {
                        // For this error only, the refresh goes out with a null Id instead of the
                        // request id.
                        refreshMessage.Id = null;
                    }
                }

                // Sent on success and on failure alike. The token is the receiving view model's
                // type name, so only recipients registered under that name see it.
                WeakReferenceMessenger.Default.Send(refreshMessage, nameof(ExtraChargeOverloadViewModel));
                // After a confirmed attempt, the popup closes whatever the outcome.
                _navigationService.Remove(this);
            }
        }
    }
}
