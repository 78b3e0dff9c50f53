/*
 * Edits one existing branch (partner) record in a popup. SetParameters copies a domain Partner
 * into the bindable Partner model and stores its bank code. OnLoaded then loads the bank list,
 * selects the matching bank, and fetches the deposit balance and give-up policies in parallel. The
 * user-ID check, save and delete commands each call the partner service and show errors through
 * the alert or API error service. On a successful save or delete, the popup removes itself from
 * navigation and sends a close message. SetParameters must run before OnLoaded, because OnLoaded
 * reads Partner.Id and the stored bank code.
 */
using log4net;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// 지점 정보를 확인, 수정 및 삭제하는 기능을 제공하는 기능을 제공하는 ViewModel
    /// </summary>
    public class PartnerManagementViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PartnerManagementViewModel));

        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Bank code of the partner passed to SetParameters. OnLoaded uses it to select the
        /// matching bank once the bank list has arrived, because the list is not available when the
        /// parameters are set.
        /// </summary>
        private string _bankCode;
        private long? _paymentDeposit;
        private bool _isLoading;
        /// <summary>
        /// Set in SetParameters from the signed-in user's manager type; it is not changed anywhere
        /// else in this class.
        /// </summary>
        private bool _isReadOnly;
        private List<Bank> _bankList;
        private PartnerAgentGiveUpPolicy _currentAgentGiveUpPolicy;
        private PartnerAgentGiveUpPolicy _upcomingAgentGiveUpPolicy;

        /// <summary>
        /// 지점정보 입력 관리 모델을 가져옵니다.
        /// </summary>
        public PartnerManagement Partner { get; } = new PartnerManagement();

        /// <summary>
        /// 잔액을 설정하거나 가져옵니다.
        /// </summary>
        public long? PaymentDeposit
        {
            get => _paymentDeposit;
            set => SetProperty(ref _paymentDeposit, value);
        }

        /// <summary>
        /// 로딩 여부를 설정하거나 가져옵니다.
        /// </summary>
        public bool IsLoading

        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// 수정 가능 여부를 설정하거나 가져옵니다.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        /// <summary>
        /// 은행 리스트를 설정하거나 가져옵니다.
        /// </summary>
        public List<Bank> BankList
        {
            get => _bankList;
            set
            {
                // SetProperty returns false when the same list is assigned again, so the default
                // selection is applied only on a real change. A null or empty list leaves
                // Partner.SelectedBank untouched.
                if (SetProperty(ref _bankList, value))
                {
                    if (value?.Count > 0)
                    {
                        Partner.SelectedBank = value[0];
                    }
                }
            }
        }

        /// <summary>
        /// 현재 포기 정책을 설정하거나 가져옵니다.
        /// </summary>
        public PartnerAgentGiveUpPolicy CurrentAgentGiveUpPolicy
        {
            get => _currentAgentGiveUpPolicy;
            set => SetProperty(ref _currentAgentGiveUpPolicy, value);
        }

        /// <summary>
        /// 예정된 포기 정책을 설정하거나 가져옵니다.
        /// </summary>
        public PartnerAgentGiveUpPolicy UpcomingAgentGiveUpPolicy
        {
            get => _upcomingAgentGiveUpPolicy;
            set => SetProperty(ref _upcomingAgentGiveUpPolicy, value);
        }

        #region Commands

        private ICommand _checkIdCommand;
        private ICommand _changePasswordCommand;
        private ICommand _searchAddressCommand;
        private ICommand _savePartnerCommand;
        private ICommand _deletePartnerCommand;

        /// <summary>
        /// 아이디 중복 체크 Command 입니다.
        /// </summary>
        public ICommand CheckIdCommand
        {
            // The duplicate check is only allowed once the ID differs from the loaded one. For
            // example, with OriginUserId "abc", the command stays disabled until UserId is edited
            // to something else. Partner_PropertyChanged refreshes this state whenever UserId
            // changes.
            get => _checkIdCommand ??= new RelayCommand
            (
                CheckId,
                () => Partner.OriginUserId != Partner.UserId
            );
        }

        /// <summary>
        /// 비밀번호 변경 Command 입니다.
        /// </summary>
        public ICommand ChangePasswordCommand
        {
            get => _changePasswordCommand ??= new RelayCommand(ChangePassword);
        }

        /// <summary>
        /// 주소 검색 Command 입니다.
        /// </summary>
        public ICommand SearchAddressCommand
        {
            get => _searchAddressCommand ??= new RelayCommand(SearchAddress);
        }

        /// <summary>
        /// 회원정보 저장 Command 입니다.
        /// </summary>
        public ICommand SavePartnerCommand
        {
            get => _savePartnerCommand ??= new RelayCommand(SavePartner);
        }

        /// <summary>
        /// 회원 삭제 Command 입니다.
        /// </summary>
        public ICommand DeletePartnerCommand
        {
            get => _deletePartnerCommand ??= new RelayCommand(DeletePartner);
        }

        #endregion Commands

        /// <summary>
        /// <see cref="PartnerManagementViewModel"/> 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="partnerService">지점 정보 서비스</param>
        /// <param name="userSettingsService">사용자 설정 서비스</param>
        /// <param name="navigationService">네비게이션 서비스</param>
        /// <param name="alertService">알림 표시 서비스</param>
        /// <param name="apiErrorService">API 에러 서비스</param>
        public PartnerManagementViewModel(IPartnerService partnerService,
                                          IUserSettingsService userSettingsService,
                                          INavigationService navigationService,
                                          IAlertService alertService,
                                          IApiErrorService apiErrorService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
        }

        /// <summary>
        /// Desing 패턴을 지원하는 <see cref="PartnerManagementViewModel"/> 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <exception cref="DesignTimeConstructorException">
        /// 런타임 환경에서 호출한 경우. DesignTime seesion 환경에서만 호출할 수 있도록 제한합니다.
        /// </exception>
        public PartnerManagementViewModel()
        {
            // Fills the model with sample values for the designer only. Outside design mode it
            // throws, so runtime code must use the constructor that takes the services.
            if (IsInDesignMode)
            {
                Partner.Number = "A01A15A01001012";
                Partner.ZoneCode = ZoneCode.SEOUL;
                Partner.Name = "A 지점";
                Partner.UserName = "홍길동";
                Partner.UserId = "ralnolin";
                Partner.Password = "1234";
                Partner.ConfirmPassword = "1234";
                Partner.PhoneNumber1 = "0101231234";
                Partner.PhoneNumber2 = "021231234";
                Partner.Email = "branch@company.example";
                Partner.Address = new Domain.Model.Address
                {
                    CityDo = "서울특별시",
                    GuGun = "강남구",
                    EupMyunDong = "대치동",
                    BunjiFirstNo = "123",
                    BunjiSecondNo = "4",
                    RoadName = "예시로",
                    BuildingFirstNo = "100"
                };
                Partner.Notes = "비고";
                Partner.CreatedAt = DateTime.Now;
                Partner.TID = "tid";
                Partner.VirtualAccountNumber = "123-1234-12345";
                // Assigning through the property setter already selects this first bank; the
                // following line sets the same bank again explicitly.
                BankList = new List<Bank>
                {
                    new()
                    {
                        Name = "신한"
                    }
                };
                Partner.SelectedBank = BankList[0];
                Partner.AccountNumber = "123-123-1234";
                Partner.AccountHolder = "철수";
                Partner.EnterpriseType = EnterpriseType.SELF_EMPLOYED;
                Partner.CeoName = "영희";
                Partner.BusinessNumber = "123-123-123";
                Partner.EnterpriseName = "A 회사";
                Partner.BusinessType = "소프트웨어";
                Partner.BusinessCondition = "IT";
                Partner.Website = "https://www.company.example/";
                Partner.CanEditPassword = true;
                PaymentDeposit = 123456;
                CurrentAgentGiveUpPolicy = new PartnerAgentGiveUpPolicy
                {
                    FreeGiveUpCount = 5,
                    GiveUpFee = 500
                };
                UpcomingAgentGiveUpPolicy = new PartnerAgentGiveUpPolicy
                {
                    FreeGiveUpCount = 8,
                    GiveUpFee = 1500
                };
            }
            else throw new DesignTimeConstructorException();
        }

        /// <summary>
        /// 매개변수로 <see cref="Partner"/>를 받습니다.
        /// </summary>
        /// <param name="parameters">매개변수</param>
        public override void SetParameters(params object[] parameters)
        {
            // Input is ignored unless the first argument is a domain Partner. Null, an empty array
            // or another type leaves every field unchanged.
            if (parameters is not null && parameters.Length > 0
                && parameters[0] is Domain.Model.Partner partner)
            {
                _bankCode = partner.BankAccount.Bank.Code;
                // Compares enum values by their underlying order, so every manager type ordered
                // after ADMIN gets a read-only form.
                IsReadOnly = _userSettingsService.User.ManagerType > ManagerType.ADMIN;

                Partner.Id = partner.Id;
                // OriginUserId and UserId start out equal, which keeps CheckIdCommand disabled
                // until the user types a different ID.
                Partner.OriginUserId = partner.User.UserId;
                // A partner without a zone code maps to the enum's default value instead of null.
                Partner.ZoneCode = partner.ZoneCode.GetValueOrDefault();
                Partner.Number = partner.Number;
                Partner.Name = partner.Name;
                Partner.UserName = partner.User.Name;
                Partner.UserId = partner.User.UserId;
                Partner.PhoneNumber1 = partner.Contact.PhoneNumber1;
                Partner.PhoneNumber2 = partner.Contact.PhoneNumber2;
                Partner.Email = partner.User.Email;
                Partner.Address = partner.Address;
                Partner.Notes = partner.Notes;
                Partner.CreatedAt = partner.CreatedAt;
                Partner.TID = partner.Enterprise?.KiccTid;
                // If the partner has no virtual account yet, the resource text for an account
                // still being created is shown in place of a number.
                Partner.VirtualAccountNumber = partner.VirtualAccount?.ToString()
                    ?? Properties.Resources.creating_account;
                Partner.AccountNumber = partner.BankAccount.AccountNumber;
                Partner.AccountHolder = partner.BankAccount.AccountHolder;
                // When the partner has no enterprise, the type becomes EMPTY and the remaining
                // enterprise fields below become null.
                Partner.EnterpriseType = partner.Enterprise?.EnterpriseType ?? EnterpriseType.EMPTY;
                Partner.CeoName = partner.Enterprise?.CeoName;
                Partner.BusinessNumber = partner.Enterprise?.BusinessNumber;
                Partner.EnterpriseName = partner.Enterprise?.Name;
                Partner.BusinessType = partner.Enterprise?.BusinessType;
                Partner.BusinessCondition = partner.Enterprise?.BusinessCondition;
                Partner.Website = partner.Enterprise?.WebSite;
                // Password fields stay locked until ChangePasswordCommand enables them.
                Partner.CanEditPassword = false;
            }
        }

        /// <summary>
        /// 로딩 시 Bank List와 입금금액을 가져옵니다.
        /// </summary>
        protected override async void OnLoaded()
        {
            // IsLoading stays true across the bank list load and both parallel fetches. It is
            // cleared only after all of them complete.
            IsLoading = true;
            BankList = await MethodHelper.CreateBankList();
            // Subscribed here and removed in OnClosed, so UserId edits refresh command states only
            // while the popup is open.
            Partner.PropertyChanged += Partner_PropertyChanged;
            // Replaces the first-bank default chosen by the BankList setter with the partner's own
            // bank. If no bank has the stored code, or the list is null, SelectedBank becomes
            // null.
            Partner.SelectedBank = BankList?.FirstOrDefault(b => b.Code == _bankCode);
            // The deposit and policy requests run concurrently. Each one reports its own failure
            // through the API error service without stopping the other.
            await Task.WhenAll
            (
                GetPaymentDepositAsync(Partner.Id.Value),
                GetAgentGiveUpPolicyAsync(Partner.Id.Value)
            );
            IsLoading = false;
        }

        /// <summary>
        /// 닫기 동작을 수행하는 메서드
        /// </summary>
        protected override void OnClosed()
        {
            // Removes the handler added in OnLoaded so the Partner model no longer calls into this
            // view model after close.
            Partner.PropertyChanged -= Partner_PropertyChanged;
        }

        /// <summary>
        /// 아이디 중복 체크를 수행하는 메서드
        /// </summary>
        private async void CheckId()
        {
            // A blank or whitespace ID shows a prompt and skips the server check.
            if (string.IsNullOrWhiteSpace(Partner.UserId))
            {
                _alertService.ShowMessage(Properties.Resources.msg_input_id);
                return;
            }
            IsLoading = true;
            // Stores the helper's result on the model; the model's validation can then take it
            // into account.
            Partner.IsConfirmedUserId = await MethodHelper.CheckId(Partner.UserId);
            IsLoading = false;
        }

        /// <summary>
        /// 비밀번호 변경을 수행하는 메서드
        /// </summary>
        private void ChangePassword()
        {
            // Only unlocks the password inputs. The actual change is sent with the next save.
            Partner.CanEditPassword = true;
        }

        /// <summary>
        /// 주소를 검색하는 메서드
        /// </summary>
        private void SearchAddress()
        {
            // The handler is registered under this class name as the token only for the duration
            // of the NavigateTo call. Any Address message sent with that token during the call
            // replaces Partner.Address.
            WeakReferenceMessenger.Default.Register<Domain.Model.Address, string>(this, nameof(PartnerManagementViewModel), (recipient, address) =>
            {
                Partner.Address = address;
            });
            _navigationService.NavigateTo(ViewModelType.SearchAddress);
            // Unregistering right after navigation means address messages sent later no longer
            // reach this view model.
            WeakReferenceMessenger.Default.Unregister<Domain.Model.Address, string>(this, nameof(PartnerManagementViewModel));
        }

        /// <summary>
        /// 지점 정보를 업데이트(수정/저장) 합니다.
        /// </summary>
        private async void SavePartner()
        {
            // When validation fails, the first error message is shown and no request is sent.
            if (Partner.Validate() is false)
            {
                _alertService.ShowMessage(Partner.GetFirstErrorMessage(),
                    title: Properties.Resources.error);
                return;
            }
            IsLoading = true;
            await UpdatePartnerAsync();
            IsLoading = false;
        }

        /// <summary>
        /// 지점을 업데이트(수정/저장) 하는 메서드
        /// </summary>
        private async Task UpdatePartnerAsync()
        {
            // Sends the update data built by the Partner model. The popup closes only on success;
            // otherwise the API error is shown and the form stays open for correction.
            var response = await _partnerService.UpdatePartnerAsync
                (Partner.GetPartnerUpdateInfo());
            if (response.IsSuccess)
            {
                // Removes this view model from navigation before broadcasting the close message.
                _navigationService.Remove(this);
                SendCloseMessage();
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// 지점을 삭제하는 메서드
        /// </summary>
        private async void DeletePartner()
        {
            // Puts the partner name into the confirmation text. Declining the question returns
            // before any request is made.
            var message = string.Format
                (Properties.Resources.alert_delete_partner, Partner.Name);
            if (_alertService.ShowQuestion(message,
                    title: Properties.Resources.delete_partner) is false)
            {
                return;
            }
            IsLoading = true;
            await DeletePartnerAsync();
            IsLoading = false;
        }

        /// <summary>
        /// 지점을 삭제하는 메서드
        /// </summary>
        private async Task DeletePartnerAsync()
        {
            // Three outcomes are handled. Success closes the popup; a MANAGING_STORE_EXIST error
            // gets its own message; any other error goes to the API error service.
            var response = await _partnerService.RemovePartnerAsync(Partner.Id);
            if (response.IsSuccess)
            {
                _navigationService.Remove(this);
                SendCloseMessage();
            }
            else if (response.Error?.ErrorCode is ErrorCode.MANAGING_STORE_EXIST)
            {
                // Reported separately because deletion is refused while the partner still manages
                // stores; the message includes the partner name.
                _alertService.ShowMessage(string.Format
                    (Properties.Resources.msg_fail_delete_partner_exist_store,
                        Partner.Name)
                );
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// 해당 지점의 입금 금액을 가져옵니다.
        /// </summary>
        /// <param name="partnerId">지점 ID</param>
        private async Task GetPaymentDepositAsync(long partnerId)
        {
            // A PARTNER-type manager may only see the deposit of their own partner. For example, a
            // partner user with partner ID 7 opening ID 9 sends no request, and PaymentDeposit
            // stays null.
            if (_userSettingsService.User.ManagerType == ManagerType.PARTNER
                && partnerId != _userSettingsService.User.Partner.Id) return;

            var response = await _partnerService.GetPaymentDepositAsync(partnerId);
            // Only a successful response overwrites the balance; a failure leaves the previous
            // value.
            if (response.IsSuccess) PaymentDeposit = response.Data.Amount;
            else _apiErrorService.ShowMessage(response.Error);
        }

        /// <summary>
        /// 해당 지점의 포기 정책 정보를 가져옵니다.
        /// </summary>
        /// <param name="partnerId">지점 ID</param>
        private async Task GetAgentGiveUpPolicyAsync(long partnerId)
        {
            var response = await _partnerService.GetAgentGiveUpPolicyAsync(partnerId);
            if (response.IsSuccess)
            {
                // The first list entry is the current policy and the second is the upcoming one.
                // If only one entry is returned, UpcomingAgentGiveUpPolicy becomes null.
                CurrentAgentGiveUpPolicy = response.Data.ElementAtOrDefault(0);
                UpcomingAgentGiveUpPolicy = response.Data.ElementAtOrDefault(1);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// 속성이 변경될 때 추가 실행할 작업을 수행합니다.
        /// </summary>
        private void Partner_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only UserId changes matter here, because CheckIdCommand's enabled state depends on
            // that property.
            if (e.PropertyName is nameof(Partner.UserId))
            {
                CommandHelper.NotifyCanExecuteChanged(this);
            }
        }
    }
}
