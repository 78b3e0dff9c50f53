/*
 * A popup where a partner writes a notice and sends it to agents of the chosen NoticeType. The
 * Message text controls whether the send command is enabled. Sending asks for confirmation, calls
 * the partner service, and on success marks the notice completed and closes the popup. OnClosing
 * uses that completed flag to decide whether to warn about discarding an unsent, non-blank
 * message. Failed sends show an operator-specific message for permission errors, and the API error
 * service handles everything else.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class AgentNoticeViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;
        private readonly IUserSettingsService _userSettingsService;

        /// <summary>
        /// Set only after a successful send, so closing the popup afterwards skips the discard
        /// prompt.
        /// </summary>
        private bool _completed;

        private bool _isLoading;
        public bool IsLoading { get => _isLoading; private set => SetProperty(ref _isLoading, value); }

        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                // Re-evaluates command predicates only when the text actually changes, so
                // SendNoticeCommand turns on or off as the message goes blank or non-blank.
                if (SetProperty(ref _message, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        private PartnerToAgentNoticeType _noticeType;
        public PartnerToAgentNoticeType NoticeType { get => _noticeType; set => SetProperty(ref _noticeType, value); }

        private ICommand _sendNoticeCommand;
        /// <summary>
        /// Disabled while Message is null, empty or whitespace.
        /// </summary>
        public ICommand SendNoticeCommand =>
            _sendNoticeCommand ??= new AsyncRelayCommand(SentNoticeAsync, () => !string.IsNullOrWhiteSpace(Message));

        public AgentNoticeViewModel(
            IPartnerService partnerService,
            INavigationService navigationService,
            IAlertService alertService,
            IApiErrorService apiErrorService,
            IUserSettingsService userSettingsService)
        {
            _partnerService = partnerService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
            _userSettingsService = userSettingsService;
        }

        public AgentNoticeViewModel()
        {
            if (IsInDesignMode)
            {
                Message = "안녕하세요. \n바로배송입니다. \n\n라이더 분들께 더 많은 혜택을 드리기 위하여 기존에는\n서울지역만 신청 받았던 주유 할인카드를 전국으로 확대하여 발급해드리는 서비스를 진행 하고자 합니다.\n\n신청 방법은 아래와 같습니다.\n1.바로배송몰 홈페이지 로그인\n2.할인 카드 확인\n3.상품 설명에 첨부된 신청서를 통하여 접수\n\n\n\n\n\n\n\n혜택과 신청 방법, 그리고 유의사항에 대하여 상품 내용에 자세하게 첨부되어 있으니 확인 후 신청 주시면 신청주소로 발송 드릴 예정입니다.\n\n해당 주유 할인카드는 전국 직영점에서만 사용 가능하며 일단 주유소에서는 사용이 어렵다는 점 참고 부탁드리면, 전국 발급으로 확대됨에 따라 초기 신청 촉주로 인하여 발송이 지연될 수 있는 점 차고 부탁 드리겠습니다.\n\n좋은 하루 보내시길 바랍니다.\n감사합😃◉\n";
                return;
            }

            // Outside the designer this constructor throws, so a runtime instance must come from
            // the constructor that receives the services.
            throw new DesignTimeConstructorException();
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            base.OnClosing(args);
            // Asks only when nothing was sent and some text would be lost. Answering no sets
            // Cancel, which keeps the popup open.
            if (!_completed && !string.IsNullOrWhiteSpace(Message))
            {
                args.Cancel = !_alertService.ShowQuestion(Properties.Resources.close_the_page_without_saving2);
            }
        }

        private async Task SentNoticeAsync()
        {
            // If the user declines the confirmation, nothing is sent and the popup stays as it is.
            if (_alertService.ShowQuestion(Properties.Resources.agent_notice_confirm_guide, Properties.Resources.agent_notice_confirm_title))
            {
                IsLoading = true;
                var response = await _partnerService.SendNoticeToAgentAsync(NoticeType, Message);
                IsLoading = false;
                if (response.IsSuccess)
                {
                    // Marked completed before Remove so that the closing check does not ask about
                    // discarding.
                    _completed = true;
                    _alertService.ShowMessage(
                        Properties.Resources.notice_is_completed,
                        Properties.Resources.agent_notice,
                        MessageBoxImage.Asterisk,
                        MessageBoxButton.OK);
                    
                    _navigationService.Remove();
                }
                else if (response.Error?.ErrorCode == ErrorCode.PERMISSION_DENIED && 
                         _userSettingsService.User.ManagerType.GetValueOrDefault() == ManagerType.OPERATOR)
                {
                    _alertService.ShowError(Properties.Resources.agent_notice_operator_unauthorized_error);
                }
                else
                {
                    // Covers every other failure, including PERMISSION_DENIED for users who are
                    // not operators.
                    _apiErrorService.ShowMessage(response.Error);
                }
            }
        }
    }
}
