/*
 * Shows one overload request in a popup, loads it by id and lets the manager approve or reject it.
 * SetParameters stores the id and starts the load, and the loaded detail sets both OverloadDetail
 * and the Approved flag, which the view can change before deciding. The decision command is
 * enabled only while the status is Awaiting. It asks for confirmation, calls approve or reject
 * depending on Approved, and sends a RefreshMessage under the ExtraChargeOverloadViewModel token.
 * A failure that carries an error other than an agent cancellation reloads the detail and keeps
 * the popup open; every other outcome closes it.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class OverloadRequestDetailViewModel : ManagerViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IOverloadService _overloadService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Set only by SetParameters; GetOverloadRequestAsync does nothing while it is null.
        /// </summary>
        private long? _requestId;
        private OverloadRequestDetail _overloadDetail;
        /// <summary>
        /// True sends the approve call and false sends the reject call with DecisionReason;
        /// SetOverloadRequest sets it from the loaded status.
        /// </summary>
        private bool _approved = false;
        private bool _isLoading = false;

        public OverloadRequestDetail OverloadDetail
        {
            get => _overloadDetail;
            set
            {
                if (SetProperty(ref _overloadDetail, value))
                {
                    // Runs after each change of the detail, because the CanExecute of
                    // ProcessDecisionCommand depends on its Status.
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        public bool Approved { get => _approved; set => SetProperty(ref _approved, value); }

        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        private ICommand _processDecisionCommand;
        public ICommand ProcessDecisionCommand
        {
            // Created once on first access. It can run only when a detail is loaded and its status
            // is Awaiting; a null detail disables it through the null-conditional.
            get => _processDecisionCommand ?? (_processDecisionCommand = new RelayCommand(ProcessDecisionAsync, () =>
                   OverloadDetail?.Status == OverloadRequestStatus.Awaiting));
        }

        private ICommand _navigateToOrderDetailCommand;
        public ICommand NavigateToOrderDetailCommand => _navigateToOrderDetailCommand ?? (_navigateToOrderDetailCommand = new RelayCommand(NavigateToOrderDetail));

        private ICommand _navigateToPhotosCommand;
        /// <summary>
        /// The command parameter is the URL of the photo that was clicked.
        /// </summary>
        public ICommand NavigateToPhotosCommand => _navigateToPhotosCommand ?? (_navigateToPhotosCommand = new RelayCommand<string>(NavigateToPhotos));

        public OverloadRequestDetailViewModel(INavigationService navigationService, IOverloadService overloadService, IAlertService alertService, IApiErrorService apiErrorService)
        {
            _navigationService = navigationService;
            _overloadService = overloadService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
        }

        /// <summary>
        /// Designer constructor that fills sample data only in design mode; the service fields stay
        /// null.
        /// </summary>
        public OverloadRequestDetailViewModel()
        {
            if (IsInDesignMode)
            {
                OverloadDetail = new OverloadRequestDetail
                {
                    AgentName = "김기사",
                    AgentPhone = "01012345678",
                    DecisionReason = "사유를 길게길게 길게 써본다",
                    OrderNumber = "20201013160213#05698",
                    OverloadFee = 10000,
                    OverloadPhotoUrlList = new List<string>()
                    {
                        "https://img.example/overload/sample1.jpg",
                        "https://img.example/overload/sample2.jpg",
                        "https://img.example/overload/sample3.jpg"
                    },
                    CreatedAt = DateTime.Now,
                    Status = OverloadRequestStatus.Awaiting,
                    StoreName = "매장이름",
                    OrderId = 488920
                };
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            // A null or empty array, or a first parameter that is not a long, is ignored and the
            // previous request id is kept.
            if (parameters?.Length > 0)
            {
                if (parameters[0] is not long overloadRequestId)
                    return;

                _requestId = overloadRequestId;
                // Not awaited, so SetParameters returns before the detail arrives; IsLoading marks
                // the pending call.
                GetOverloadRequestAsync();
            }
        }

        private async Task GetOverloadRequestAsync()
        {
            if (_requestId.HasValue)
            {
                IsLoading = true;
                var response = await _overloadService.GetOverloadRequestAsync(_requestId.Value);
                IsLoading = false;

                if (response.IsSuccess)
                {
                    SetOverloadRequest(response.Data);
                    return;
                }

                // Reached only on failure; the current OverloadDetail is kept as it was.
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        private async void ProcessDecisionAsync()
        {
            // Cancelling here leaves all state unchanged and sends no message.
            if (!_alertService.ShowQuestion(Resources.overload_decision_confirm_guide, false))
            {
                return;
            }

            Loading(true);

            // Approved picks the call. For example, when Approved is false the reject call is sent
            // with the DecisionReason the view edited on OverloadDetail.
            var response = Approved
              ? await _overloadService.ApproveOverloadRequestAsync(_requestId.Value)
              : await _overloadService.RejectOverloadRequestAsync(_requestId.Value, OverloadDetail.DecisionReason);

            Loading(false);

            // Built before the outcome is known so that every branch below sends the same message,
            // with the request id.
            var message = new RefreshMessage(_requestId);

            if (response.IsSuccess)
            {
                _alertService.ShowMessage(Resources.overload_decided_guide, image: MessageBoxImage.Asterisk);
            }
            else if (response.Error is not null)
            {
                _apiErrorService.ShowMessage(response.Error);

                // 에이전트가 취소한 경우에는 갱신해도 주문이 없음
                if (response.Error.ErrorCode == ErrorCode.OVERLOAD_CANCELED_BY_AGENT)
                {
                    // The message is sent with a null id, and the popup then closes below, as it
                    // does on success.
                    message.Id = null;
                }
                else
                {
                    // Any other error reloads the detail so the shown status matches the server,
                    // notifies receivers with the id, and returns without closing.
                    await GetOverloadRequestAsync();
                    WeakReferenceMessenger.Default.Send(message, nameof(ExtraChargeOverloadViewModel));
                    return;
                }
            }

            // Reached on success, on an agent cancellation, and on a failure whose Error is null.
            WeakReferenceMessenger.Default.Send(message, nameof(ExtraChargeOverloadViewModel));
            _navigationService.Remove(this);
        }

        private void SetOverloadRequest(OverloadRequestDetail detail)
        {
            OverloadDetail = detail;
            // Approved and Paid map to true. Every other status, Awaiting included, gives false,
            // so an awaiting request starts on the reject choice.
            Approved = OverloadDetail.Status switch
            {
                // 승인/결제완료 의미
                OverloadRequestStatus.Approved or OverloadRequestStatus.Paid => true,
                _ => false,
            };
        }

        private void NavigateToOrderDetail()
        {
            // Needs a loaded OverloadDetail; its OrderId is passed as the navigation parameter.
            _navigationService.NavigateTo(ViewModelType.OrderDetail, OverloadDetail.OrderId);
        }

        private void NavigateToPhotos(string selectedUrl)
        {
            // Passes the whole list together with the start index. A URL that is not in the list
            // makes IndexOf return -1.
            _navigationService.NavigateTo(ViewModelType.OverloadPhotos,
                OverloadDetail.OverloadPhotoUrlList, OverloadDetail.OverloadPhotoUrlList.IndexOf(selectedUrl));
        }
    }
}
