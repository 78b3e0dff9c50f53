/*
 * Backs the popup that creates or edits one operator. SetParameters switches the form to edit mode
 * and copies a source Operator into the bindable Operator model. OnLoaded then builds the partner
 * and bank lists and reselects the source's partner and bank. Commands validate and save, delete,
 * or open child popups for address search and admin partner selection, whose results come back
 * through WeakReferenceMessenger. After loading, a change to the form's SelectedPartner re-derives
 * the multi-partner and store options, and a UserId change re-evaluates command availability. The
 * visibility flags combine the signed-in manager type with the current partner's settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using Resources = ObleMex.Core.Properties.Resources;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class OperatorManagementViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// The source's partner and bank code are kept apart from the form because the PartnerList
        /// and BankList setters overwrite the selection with the first item, so OnLoaded needs them
        /// to restore the real selection afterwards.
        /// </summary>
        private Partner _partner;
        private string _bankCode;
        /// <summary>
        /// Holds the operator being edited and stays null when creating. That is why
        /// SetPropertiesOnPartnerChange resets every store and notice flag to false for a new
        /// operator.
        /// </summary>
        private Operator _origSource;

        private string _windowTitle;
        private bool _isLoading;
        private bool _isReadOnly;
        private List<Partner> _partnerList;
        private List<Bank> _bankList;
        
        public OperatorManagement Operator { get; } = new OperatorManagement();

        /// <summary>
        /// Admins always count as owners. Partner managers count only when the operator belongs to
        /// their partner, and operator managers only when the record is their own. A missing
        /// manager type, or any other value, yields false.
        /// </summary>
        private bool IsOwnInfo
        {
            get
            {
                ManagerType? managerType = _userSettingsService.User.ManagerType;
                if (managerType.HasValue)
                {
                    switch (managerType.GetValueOrDefault())
                    {
                        case ManagerType.ADMIN:
                            return true;
                        case ManagerType.PARTNER:
                            return Operator.BelongsToUserPartner;
                        case ManagerType.OPERATOR:
                            return _userSettingsService.User.CurrentUser.UserId == Operator.UserId;
                    }
                }

                return false;
            }
        }

        public bool IsUsedMultiPartnerMonitoring => _userSettingsService.IsUsedMultiPartnerMonitoring;
        public bool IsAdmin => _userSettingsService.User.ManagerType == ManagerType.ADMIN;
        /// <summary>
        /// A null current partner makes the comparison false, so the option is hidden. The
        /// submit-order option below additionally needs the partner's UsePartnerSubmitOrder.
        /// </summary>
        public bool CanViewStoreManagementOption => IsOwnInfo && _userSettingsService.User.CurrentPartner?.IsStoreCheckEnabled == true;
        public bool CanViewPartnerSubmitOrderOption => CanViewStoreManagementOption && _userSettingsService.User.CurrentPartner?.UsePartnerSubmitOrder == true;
        public bool CanViewPartnerToAgentNoticeOption => IsOwnInfo;
        /// <summary>
        /// Operator managers may see the notice option for their own record but never edit it.
        /// </summary>
        public bool CanEditPartnerToAgentNoticeOption => _userSettingsService.User.ManagerType != ManagerType.OPERATOR && IsOwnInfo;

        public string WindowTitle
        { 
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value);
        }

        public bool IsLoading
        { 
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsReadOnly
        { 
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        public List<Partner> PartnerList
        {
            get => _partnerList;
            set
            {
                // SetProperty is true only when the list reference actually changes. A null or
                // empty list leaves the current selection untouched, and otherwise the first
                // partner replaces any earlier choice.
                if (SetProperty(ref _partnerList, value)
                    && value?.Count > 0)
                {
                    Operator.SelectedPartner = value[0];
                }
            }
        }

        public List<Bank> BankList
        {
            get => _bankList;
            set
            {
                if (SetProperty(ref _bankList, value)
                    && value?.Count > 0)
                {
                    Operator.SelectedBank = value[0];
                }
            }
        }

        private ICommand _checkIdCommand;
        /// <summary>
        /// Enabled when creating (no original id) or when the typed id differs from the stored one.
        /// For example, original "a1" with typed "a1" disables it, and typed "a2" enables it.
        /// Operator_PropertyChanged refreshes this on every UserId edit.
        /// </summary>
        public ICommand CheckIdCommand =>
            _checkIdCommand ??= new RelayCommand(CheckId, () =>
                Operator.OriginUserId == null || Operator.OriginUserId != Operator.UserId);

        private ICommand _changePasswordCommand;
        public ICommand ChangePasswordCommand =>
            _changePasswordCommand ??= new RelayCommand(ChangePassword);

        private ICommand _searchAddressCommand;
        public ICommand SearchAddressCommand =>
            _searchAddressCommand ??= new RelayCommand(SearchAddress);

        private ICommand _saveOperatorCommand;
        /// <summary>
        /// AsyncRelayCommand awaits TrySaveOperator, so the save's Task is observed by the command
        /// instead of being fire-and-forget.
        /// </summary>
        public ICommand SaveOperatorCommand =>
            _saveOperatorCommand ??= new AsyncRelayCommand(TrySaveOperator);

        private ICommand _deleteOperatorCommand;
        public ICommand DeleteOperatorCommand =>
            _deleteOperatorCommand ??= new RelayCommand(DeleteOperator);

        private ICommand _selectPartnerForAdminCommand;
        public ICommand SelectPartnerForAdminCommand =>
            _selectPartnerForAdminCommand ??= new RelayCommand(SelectPartnerForAdmin);

        /// <summary>
        /// The instance starts in create mode with the password editable. SetParameters later
        /// switches it to edit mode.
        /// </summary>
        public OperatorManagementViewModel(IPartnerService partnerService,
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

            WindowTitle = Resources.create_operator;
            Operator.CanEditPassword = true;
            IsReadOnly = false;
        }
        
        /// <summary>
        /// Only the designer uses this constructor, and it fills sample values. At run time it
        /// throws, so instances must come through the injected constructor.
        /// </summary>
        public OperatorManagementViewModel()
        {
            if (IsInDesignMode)
            {
                WindowTitle = "오퍼레이터 생성";
                IsReadOnly = false;
                
                Operator.Number = "A01A15A01001012";
                PartnerList = new List<Partner>
                {
                    new Partner{ Name = "A지점" },
                    new Partner{ Name = "B지점" },
                    new Partner{ Name = "C지점" },
                };
                Operator.SelectedPartner = PartnerList[0];
                Operator.Name = "홍길동";
                Operator.UserId = "gildong";
                Operator.Password = "1234";
                Operator.ConfirmPassword = "1234";
                Operator.PhoneNumber1 = "0101231234";
                Operator.PhoneNumber2 = "021231234";
                Operator.Email = "gildong@company.example";
                Operator.Address = new Address
                {
                    CityDo = "서울특별시",
                    GuGun = "강남구",
                    EupMyunDong = "삼성동",
                    BunjiFirstNo = "100",
                    BunjiSecondNo = "1",
                    RoadName = "테스트로1길",
                    BuildingFirstNo = " 1"
                };
                Operator.Notes = "비고";
                Operator.CreatedAt = DateTime.Now;
                Operator.JoinedAt = DateTime.Now;
                BankList = new List<Bank>
                {
                    new Bank{ Name = "신한" }
                };
                Operator.SelectedBank = BankList[0];
                Operator.AccountNumber = "123-123-1234";
                Operator.AccountHolder = "철수";
                Operator.EmploymentStatus = EmploymentStatus.Employed;
                Operator.LeftAt = DateTime.Now; Operator.IsCheckedLeft = true;
                Operator.RetiredAt = DateTime.Now;  Operator.IsCheckedRetired = true;
                Operator.CanEditPassword = true;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// IsUpdate and the title are set before the parameter check. Empty parameters, or a first
        /// item that is not an Operator, therefore still open in edit mode with blank fields.
        /// </summary>
        public override void SetParameters(params object[] parameters)
        {
            Operator.IsUpdate = true;
            WindowTitle = Resources.modify_operator;
            
            if (parameters?.Length > 0)
            {
                if (parameters[0] is Operator source)
                {
                    var isOperator = _userSettingsService.User.ManagerType == ManagerType.OPERATOR;
                    // Operator managers get a read-only form when editing.
                    IsReadOnly = isOperator;

                    _origSource = source;
                    _partner = source.Partner;
                    // BankAccount and its Bank are dereferenced without null checks, so the source
                    // must carry both.
                    _bankCode = source.BankAccount.Bank.Code;

                    Operator.Id = source.Id;
                    Operator.OriginUserId = source.User.UserId;
                    Operator.Number = source.OperatorNumber;
                    Operator.Name = source.User.Name;
                    Operator.UserId = source.User.UserId;
                    Operator.PhoneNumber1 = source.Contact?.PhoneNumber1;
                    Operator.PhoneNumber2 = source.Contact?.PhoneNumber2;
                    Operator.Email = source.User.Email;
                    Operator.Address = source.Address;
                    Operator.Notes = source.Notes;
                    Operator.EmploymentStatus = source.EmploymentStatus;
                    Operator.CreatedAt = source.CreatedAt;
                    Operator.JoinedAt = source.JoinedAt;
                    Operator.LeftAt = source.LeftAt;
                    Operator.RetiredAt = source.RetiredAt;
                    Operator.AccountNumber = source.BankAccount.AccountNumber;
                    Operator.AccountHolder = source.BankAccount.AccountHolder;
                    // The password stays locked in edit mode until ChangePassword unlocks it.
                    Operator.CanEditPassword = false;
                    Operator.UseMultiPartnerMonitoring = source.UseMultiPartnerMonitoring == true;
                    Operator.UseStoreManagement = source.UseStoreManagement == true;
                    // Submit order survives only with store management. For example,
                    // UseStoreManagement false and UsePartnerSubmitOrder true gives false.
                    Operator.UsePartnerSubmitOrder = Operator.UseStoreManagement && source.UsePartnerSubmitOrder == true;
                    Operator.UsePartnerToAgentNotice = source.UsePartnerToAgentNotice == true;
                }
            }
        }

        /// <summary>
        /// Both lists are assigned first, and their setters preselect the first items. In edit mode
        /// the source's own partner and bank then replace those defaults.
        /// </summary>
        protected override async void OnLoaded()
        {
            IsLoading = true;

            PartnerList = MethodHelper.CreatePartnerList(false);
            BankList = await MethodHelper.CreateBankList();

            if (Operator.IsUpdate)
            {
                if (_partner != null)
                {
                    if (IsAdmin)
                    {
                        // Admins get the source partner object itself, which need not be one of
                        // PartnerList's items. Other users get the matching list item by Id, or
                        // null when none matches.
                        Operator.SelectedPartner = _partner;
                    }
                    else
                    {
                        Operator.SelectedPartner = PartnerList?.Find(p => p.Id == _partner.Id);
                    }
                }
                // If no bank carries the saved code, SelectedBank becomes null.
                Operator.SelectedBank = BankList?.Find(b => b.Code == _bankCode);
            }

            // Runs once for the initial state. The handler is attached only afterwards, so the
            // selection changes made above do not trigger it again.
            SetPropertiesOnPartnerChange();
            Operator.PropertyChanged += Operator_PropertyChanged;

            IsLoading = false;
        }

        protected override void OnClosed()
        {
            // Detaches the handler attached in OnLoaded, so a closed popup no longer reacts to
            // form changes.
            Operator.PropertyChanged -= Operator_PropertyChanged;
        }
        
        private async void CheckId()
        {
            // A blank or whitespace id is rejected locally without calling the check.
            if (string.IsNullOrWhiteSpace(Operator.UserId))
            {
                _alertService.ShowMessage(Resources.msg_input_id);
                return;
            }

            IsLoading = true;
            // The check's result is stored on the form as the id confirmation.
            Operator.IsConfirmedUserId = await MethodHelper.CheckId(Operator.UserId);
            IsLoading = false;
        }

        private void ChangePassword()
        {
            Operator.CanEditPassword = true;
        }

        private void SearchAddress()
        {
            // The handler is registered only for the span of the NavigateTo call, so an address
            // the search popup sends while that call runs fills the form. Anything sent after it
            // returns is not received.
            WeakReferenceMessenger.Default.Register<Address, string>(this, nameof(OperatorManagementViewModel), (r, address) =>
            {
                Operator.Address = address;
            });
            _navigationService.NavigateTo(ViewModelType.SearchAddress);
            WeakReferenceMessenger.Default.Unregister<Address, string>(this, nameof(OperatorManagementViewModel));
        }

        private void SelectPartnerForAdmin()
        {
            // Follows the same register, navigate, unregister pattern as SearchAddress. The chosen
            // partner flows into SelectedPartner, which fires SetPropertiesOnPartnerChange through
            // the property-changed handler.
            WeakReferenceMessenger.Default.Register<Partner, string>(this, nameof(OperatorManagementViewModel), (r, partner) =>
            {
                Operator.SelectedPartner = partner;
            });
            _navigationService.NavigateTo(ViewModelType.PartnerSelectionForAdmin);
            WeakReferenceMessenger.Default.Unregister<Partner, string>(this, nameof(OperatorManagementViewModel));
        }

        private async Task TrySaveOperator()
        {
            // Only the first validation error is shown, and nothing is sent while any error
            // remains.
            if (false == Operator.Validate())
            {
                _alertService.ShowMessage(Operator.GetFirstErrorMessage(), Resources.error);
                return;
            }

            IsLoading = true;
            await SaveOperatorAsync();
            IsLoading = false;
        }

        private async Task SaveOperatorAsync()
        {
            // IsUpdate, set only by SetParameters, chooses between the update call and the create
            // call, each built from the form's own request object.
            var response = Operator.IsUpdate ?
                await _partnerService.UpdateOperatorAsync(Operator.GetUpdateOperatorInfo()) :
                await _partnerService.AddOperatorAsync(Operator.GetCreateOperatorInfo());

            if (response.IsSuccess)
            {
                // On success the popup is removed and a close message is sent. On failure it stays
                // open and shows the API error, so the user can retry.
                _navigationService.Remove(this);
                SendCloseMessage();
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        private async void DeleteOperator()
        {
            string msg = string.Format(Resources.alert_delete_operator, Operator.Name);
            // Declining the confirmation leaves everything unchanged.
            if (false == _alertService.ShowQuestion(msg, Resources.delete_operator))
            {
                return;
            }

            IsLoading = true;
            await DeleteOperatorAsync();
            IsLoading = false;
        }

        private async Task DeleteOperatorAsync()
        {
            var response = await _partnerService.RemoveOperatorAsync(Operator.Id);

            if (response.IsSuccess)
            {
                _navigationService.Remove(this);
                SendCloseMessage();
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        private async Task SetMultiPartnerEditableAsync()
        {
            // With no partner selected, the previous editable state is kept.
            if (Operator.SelectedPartner == null)
            {
                return;
            }

            var response = await _partnerService.CheckMultiPartnerActivatedAsync(Operator.SelectedPartner.Id.Value);

            if (response.IsSuccess)
            {
                // A null Data counts as not activated, so editing stays disabled.
                Operator.CanEditMultiPartnerMonitoring = response.Data == true;
            }
            else
            {
                // On failure editing is disabled before the error is shown.
                Operator.CanEditMultiPartnerMonitoring = false;
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        private void Operator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OperatorManagement.SelectedPartner))
            {
                SetPropertiesOnPartnerChange();
            }
            else if (e.PropertyName == nameof(OperatorManagement.UserId))
            {
                this.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// Applies only to partner managers when multi-partner monitoring is used. Each partner
        /// change resets the store and notice flags to the original source's values, all false when
        /// creating, so checkbox edits made before switching partner are discarded.
        /// </summary>
        private void SetPropertiesOnPartnerChange()
        {
            if (_userSettingsService.User.ManagerType == ManagerType.PARTNER
                && IsUsedMultiPartnerMonitoring)
            {
                SetMultiPartnerEditableAsync();
                
                Operator.UseStoreManagement = _origSource?.UseStoreManagement == true;
                Operator.UsePartnerSubmitOrder = 
                    Operator.UseStoreManagement && _origSource?.UsePartnerSubmitOrder == true;
                Operator.UsePartnerToAgentNotice = _origSource?.UsePartnerToAgentNotice == true;

                // An empty property name tells bindings that every property changed, so the
                // computed Can* flags are re-read.
                OnPropertyChanged(string.Empty);
            }
        }

    }
}
