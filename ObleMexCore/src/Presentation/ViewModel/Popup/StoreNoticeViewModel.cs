/*
 * Lets a partner user write a notice to its stores, made of a typed title and a message body, and
 * sends it through IPartnerService. The service constructor builds a fixed title prefix from the
 * current partner's name and a resource string. Every InputTitle change rebuilds the displayed
 * Title as that prefix plus the typed text. Changes to the title or message re-evaluate
 * SendNoticeCommand, which is enabled only when neither is blank. On success the popup shows a
 * confirmation and removes itself from navigation; on failure the API error is shown.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using log4net;

using CommunityToolkit.Mvvm.Input;

using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup;

public class StoreNoticeViewModel : ManagerViewModelBase
{
    private static readonly ILog _logger = LogManager.GetLogger(typeof(StoreNoticeViewModel));

    /// <summary>
    /// Set once in the service constructor and left null by the design constructor, where Title
    /// becomes just the typed text, since concatenating null adds nothing.
    /// </summary>
    private readonly string _titlePrefix;
    
    private readonly IPartnerService _partnerService;
    private readonly IUserSettingsService _userSettingsService;
    private readonly INavigationService _navigationService;
    private readonly IAlertService _alertService;
    private readonly IApiErrorService _apiErrorService;

    private bool _isLoading;
    
    private string _inputTitle;
    private string _title;
    private string _message;

    private ICommand? _sendNoticeCommand;
    
    #region ##### Public Property #####
    public bool IsLoading
    {
        get => _isLoading;
        private set => SetProperty(ref _isLoading, value);
    }

    public string InputTitle
    {
        get => _inputTitle;
        set
        {
            if (SetProperty(ref _inputTitle, value))
            {
                // For a partner named A the prefix is "[A ", then the resource text, then "] ", so
                // typing Hi shows that prefix followed by Hi.
                Title = _titlePrefix + _inputTitle;
                
                // Lets the send button recheck that both fields are filled in.
                Helper.CommandHelper.NotifyCanExecuteChanged(this);
            }
        }
    }

    public string Title
    {
        get => _title;
        private set => SetProperty(ref _title, value);
    }
    
    public string Message
    {
        get => _message;
        set
        {
            if (SetProperty(ref _message, value))
                Helper.CommandHelper.NotifyCanExecuteChanged(this);
        }
    }

    /// <summary>
    /// A title or message that is empty or only whitespace keeps the command disabled.
    /// </summary>
    public ICommand SendNoticeCommand => _sendNoticeCommand ??= new AsyncRelayCommand(SentNoticeAsync, 
        () => !(string.IsNullOrWhiteSpace(InputTitle) || string.IsNullOrWhiteSpace(Message)));
    #endregion
    
    public StoreNoticeViewModel(IPartnerService partnerService,
        IUserSettingsService userSettingsService, INavigationService navigationService, IAlertService alertService,
        IApiErrorService apiErrorService)
    {
        _partnerService = partnerService;
        _userSettingsService = userSettingsService;
        _navigationService = navigationService;
        _alertService = alertService;
        _apiErrorService = apiErrorService;
        
        // 공지 타이틀에 붙이는 상점 이름은 고정
        _titlePrefix = $"[{userSettingsService.User.CurrentPartner.Name} {Resources.annoucement}] ";
        
        // The title preview starts as the bare prefix before anything is typed.
        Title = _titlePrefix;
    }
    
    public StoreNoticeViewModel()
    {
        if (IsInDesignMode)
        {
            InputTitle = "SK 직영 주유소 주유 할인카드 신청 😃◉";
            Message = "안녕하세요. \n예시입니다. \n\n라이더 분들께 더 많은 혜택을 드리기 위하여 기존에는\n서울지역만 신청 받았던 주유 할인카드를 전국으로 확대하여 발급해드리는 서비스를 진행 하고자 합니다.\n\n신청 방법은 아래와 같습니다.\n1.예시몰 홈페이지 로그인\n2.할인 카드 확인\n3.상품 설명에 첨부된 신청서를 통하여 접수\n\n\n\n\n\n\n\n혜택과 신청 방법, 그리고 유의사항에 대하여 상품 내용에 자세하게 첨부되어 있으니 확인 후 신청 주시면 신청주소로 발송 드릴 예정입니다.\n\n해당 주유 할인카드는 전국 직영점에서만 사용 가능하며 일단 주유소에서는 사용이 어렵다는 점 참고 부탁드리면, 전국 발급으로 확대됨에 따라 초기 신청 촉주로 인하여 발송이 지연될 수 있는 점 차고 부탁 드리겠습니다.\n\n좋은 하루 보내시길 바랍니다.\n감사합😃◉\n";
        }
        else
        {
            throw new Exceptions.DesignTimeConstructorException();
        }
    }

    private async Task SentNoticeAsync()
    {
        IsLoading = true;
        
        // The prefix and the typed title are sent separately, not as the combined Title.
        var response = await _partnerService.SendNoticeToStoreAsync(_titlePrefix, InputTitle, Message);

        if (response.IsSuccess)
        {
            _alertService.ShowMessage(Resources.notice_is_completed, Resources.store_notice, 
                MessageBoxImage.Asterisk, MessageBoxButton.OK, false);
            // Closes this popup only after a successful send; on failure it stays open with its
            // text intact.
            _navigationService.Remove();
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error);
        }
        
        IsLoading = false;
    }
}
