/*
 * Backs a popup for writing an announcement: title, message body, an advertisement flag and a
 * partner-only flag. Changes to Title, Message and IsValidMarkdown re-check whether the send
 * command may run. CanSendAnnouncement requires non-blank text and IsValidMarkdown set to true.
 * Sending builds an Announcement with the current user as sender and passes it to the partner
 * service. On success it asks the settings view model to refresh and removes this popup, and
 * IsLoading stays true while the request is in flight.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using log4net;
using ObleMex.Core.Presentation.Service.Interface;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// 공지 작성하기 창의 ViewModel
    /// </summary>
    public class AnnouncementViewModel : ManagerViewModelBase
    {
        private readonly static ILog _logger = LogManager.GetLogger(typeof(AnnouncementViewModel));


        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;

        /// <summary>
        /// Bound state of the form; the three fields read by CanSendAnnouncement are the title, the
        /// message and the markdown flag.
        /// </summary>
        private bool _isLoading;
        private string _title;
        private string _message;
        private bool _isAdvertisement;
        private bool _isForPartner;
        private bool _isValidMarkdown;

        private ICommand _sendAnnouncementCommand;

        /// <summary>
        /// 전송중 여부
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// 공지 제목
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                // Title is an input to CanSendAnnouncement, so a real change calls the helper that
                // re-checks the command state; assigning the same text does nothing.
                if (SetProperty(ref _title, value))
                {
                    this.NotifyCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// 공지 내용
        /// </summary>
        public string Message
        {
            get => _message;
            set
            {
                // Same reasoning as Title: an empty or whitespace-only message keeps the send
                // command disabled.
                if (SetProperty(ref _message, value))
                {
                    this.NotifyCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// 광고 여부
        /// </summary>
        public bool IsAdvertisement
        {
            // These two flags are only copied into the Announcement and do not affect
            // CanSendAnnouncement, so they raise no command re-check.
            get => _isAdvertisement;
            set => SetProperty(ref _isAdvertisement, value);
        }

        /// <summary>
        /// 파트너 대상 공지 여부
        /// </summary>
        public bool IsForPartner
        {
            get => _isForPartner;
            set => SetProperty(ref _isForPartner, value);
        }

        /// <summary>
        /// Markdown이 올바른지
        /// </summary>
        public bool IsValidMarkdown
        {
            // Starts false, so the send command stays disabled until something sets this flag to
            // true, even when the title and message are filled in.
            get => _isValidMarkdown;
            set
            {
                if (SetProperty(ref _isValidMarkdown, value))
                {
                    this.NotifyCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// 공지 전송 Command
        /// </summary>
        public ICommand SendAnnouncementCommand => _sendAnnouncementCommand ??= new AsyncRelayCommand(SendAnnouncementAsync, CanSendAnnouncement);

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="partnerService"></param>
        /// <param name="userSettingsService"></param>
        /// <param name="navigationService"></param>
        /// <param name="alertService"></param>
        public AnnouncementViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService, INavigationService navigationService, IAlertService alertService)
        {
            // Only stores the services; every form field starts at its default (null text, false
            // flags).
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
        }

        /// <summary>
        /// Designer-only constructor: outside design mode it throws before any sample value is
        /// assigned. The sample title and message only give the designer text to lay out.
        /// </summary>
        public AnnouncementViewModel()
        {
            if (!IsInDesignMode)
                throw new DesignTimeConstructorException();

            Title = "일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십";
            Message = "안녕하세요. https://vroongcorp.com/" +
                "\r\n\r\n이링크를 https://vroongcorp.com/ 를 참고하세요.\r\nhttps://vroongcorp.com/를 참고하세요." +
                "\r\n\r\n### 안녕하세요, 부릉입니다." +
                "\r\n\r\n우선 금번 장애로 인해 지점 대표님, 라이더님께 불편을 끼쳐드린 점 진심으로 사과 드립니다." +
                "\r\n\r\n금번 발생한 사항은 당사 서버 장애로 인해 서비스 지연 및 일시 중단 상황이 발생하였습니다." +
                "\r\n\r\n장애 시간 동안 어려움 겪으셨을 지점 대표님 및 라이더님들께 죄송하다는 말씀 드립니다. 시스템 이슈로 장애 대응에 전력을 기울여 조치하였습니다만, 결과적으로 심려 쓰이게 만들어 다시 한 번 진심으로 죄송하다는 말씀 드립니다. " +
                "\r\n\r\n금번 이슈의 원인과 개선사항에 대해 정리가 완료되는대로 빠르게 공유드리고, 이를 포함해 그 동안 고민이셨을 사항들에 대해 폭 넓게 청취하고 개선해 나가겠습니다. " +
                "\r\n\r\n추가 문의사항이 있으신 경우 당사 담당자를 통해 문의해주시길 부탁드립니다." +
                "\r\n다시 한 번 안정적인 서비스로 지점 대표님, 라이더님께 실망감 드리는 일 없도록 노력하겠으며, 재발 방지를 위해 최선을 다하겠습니다." +
                "\r\n\r\n다시 한 번 죄송합니다.\r\n\r\n\r\n부릉 올림";
            IsAdvertisement = true;
            IsForPartner = false;
        }

        /// <summary>
        /// 공지 전송 Command의 사용 가능 여부
        /// </summary>
        /// <returns></returns>
        private bool CanSendAnnouncement()
        {
            // For example, Title "  " makes IsNullOrWhiteSpace true and the result false, so the
            // command stays disabled whatever the message holds.
            return !string.IsNullOrWhiteSpace(Title) && !string.IsNullOrWhiteSpace(Message) && IsValidMarkdown;
        }

        /// <summary>
        /// 공지 전송 Command
        /// </summary>
        private async Task SendAnnouncementAsync()
        {
            // Set before building the request so the view can show progress during the await
            // below.
            IsLoading = true;

            // The flags map across under different names: IsForPartner becomes PartnersOnly and
            // IsAdvertisement becomes Advertisement. The sender is read from the user settings
            // service at the moment of sending.
            var newAnnouncement = new Announcement
            {
                Title = Title,
                Message = Message,
                PartnersOnly = IsForPartner,
                Advertisement = IsAdvertisement,
                Sender = _userSettingsService.User.CurrentUser
            };

            var response = await _partnerService.SendAnnouncementAsync(newAnnouncement);

            // On failure nothing is removed, so the popup stays open with the typed title and
            // message intact.
            if (response.IsSuccess)
            {
                // Sent with the token nameof(SettingViewModel), so only recipients registered
                // under that token receive the Refresh message.
                WeakReferenceMessenger.Default.Send(ViewModelMessage.Refresh, nameof(SettingViewModel));
                _navigationService.Remove();
            }

            // Reached on success and on failure alike, clearing the progress state after the
            // request completes.
            IsLoading = false;
        }
    }
}
