/*
 * Backs the popup that creates a new agent. When the view loads, the current user's role decides
 * which fields and checks apply, and the partner and bank lists are filled, each defaulting to its
 * first entry. Commands check the user id, pick an address or partner through navigation and
 * messenger callbacks, and submit the form. On success the popup removes itself and notifies its
 * caller. Whenever the selected partner changes, the handler may force the employment type and
 * re-queries whether that partner allows a performance deposit. That result sets whether the
 * deposit field is editable.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.ViewModel.ItemTemplate;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Application.Model.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class AgentAdditionViewModel : ManagerViewModelBase
    {
        #region Fields

        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        private ManagerType _userType;
        private bool _hasExtraAuthority;
        private List<Partner> _partnerList;
        private List<Bank> _bankList;
        private bool _isLoading;

        #endregion

        #region Properties

        /// <summary>
        /// Read from the settings service on each access rather than cached here.
        /// </summary>
        public bool IsUsedMultiPartnerMonitoring => _userSettingsService.IsUsedMultiPartnerMonitoring;
        public bool IsAdmin => UserType == ManagerType.ADMIN;

        public ManagerType UserType { get => _userType; set => SetProperty(ref _userType, value); }
        public bool HasExtraAuthority { get => _hasExtraAuthority; set => SetProperty(ref _hasExtraAuthority, value); }
        /// <summary>
        /// A single form object for the lifetime of the view model; the partner-changed handler is
        /// attached to it in the constructor.
        /// </summary>
        public AgentManagementForCreate Agent { get; } = new AgentManagementForCreate();

        public List<Partner> PartnerList
        {
            get => _partnerList;
            set
            {
                // Only a changed, non-empty list moves the selection to its first partner; an
                // empty or null list leaves the current selection.
                if (SetProperty(ref _partnerList, value))
                {
                    if (value?.Count > 0)
                        Agent.SelectedPartner = value[0];
                }
            }
        }

        public List<Bank> BankList
        {
            get => _bankList;
            set
            {
                // Same rule as PartnerList: a changed, non-empty list selects its first bank.
                if (SetProperty(ref _bankList, value))
                {
                    if (value?.Count > 0)
                        Agent.SelectedBank = value[0];
                }
            }
        }

        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public ICommand CheckIdCommand => _checkIdCommand ?? (_checkIdCommand = new RelayCommand(CheckId));
        public ICommand SearchAddressCommand => _searchAddressCommand ?? (_searchAddressCommand = new RelayCommand(SearchAddress));
        public ICommand AddAgentCommand => _addAgentCommand ?? (_addAgentCommand = new AsyncRelayCommand(TryAddAgentAsync));
        public ICommand SelectPartnerForAdminCommand => _selectPartnerForAdminCommand ?? (_selectPartnerForAdminCommand = new RelayCommand(SelectPartnerForAdmin));

        private ICommand _checkIdCommand;
        private ICommand _searchAddressCommand;
        private ICommand _addAgentCommand;
        private ICommand _selectPartnerForAdminCommand;

        #endregion

        #region Constructor

        public AgentAdditionViewModel(
            IPartnerService partnerService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService,
            IAlertService alertService,
            IApiErrorService apiErrorService) : base()
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;

            // Detached in OnClosed so the form's event no longer reaches this view model after the
            // view closes.
            Agent.SelectionPartnerChanged += Agent_SelectionPartnerChanged;
        }

        /// <summary>
        /// Parameterless constructor exists only to fill the designer with sample data; outside
        /// design mode it throws.
        /// </summary>
        public AgentAdditionViewModel()
        {
            if (IsInDesignMode)
            {
                UserType = ManagerType.ADMIN;

                Agent.Number = "A01A15A01001012";
                PartnerList = new List<Partner>
                {
                    new Partner{ Name = "A지점" },
                    new Partner{ Name = "B지점" },
                    new Partner{ Name = "C지점" },
                };
                Agent.SelectedPartner = PartnerList[0];

                Agent.Name = "홍길동";
                Agent.UserId = "ralnolin";
                Agent.Password = "1234";
                Agent.ConfirmPassword = "1234";
                Agent.PhoneNumber1 = "0101231234";
                Agent.PhoneNumber2 = "021231234";
                Agent.Email = "agent@sample.example";
                Agent.Address = new Address
                {
                    CityDo = "서울특별시",
                    GuGun = "강남구",
                    EupMyunDong = "대치동",
                    BunjiFirstNo = "123",
                    BunjiSecondNo = "4",
                    RoadName = "예시로",
                    BuildingFirstNo = "100"
                };
                Agent.Notes = "비고";
                Agent.CreatedAt = DateTime.Now;
                Agent.JoinedAt = DateTime.Now;

                Agent.VirtualAccountNumber = "농협중앙회 123-4567-890-1234";
                BankList = new List<Bank>
                {
                    new Bank{ Name = "신한" }
                };
                Agent.SelectedBank = BankList[0];
                Agent.AccountNumber = "123-123-1234";
                Agent.AccountHolder = "철수";
                Agent.EmploymentType = EmploymentType.PartTime;
                Agent.EmploymentStatus = EmploymentStatus.Employed;
                Agent.IsCheckedLeft = true;
                Agent.IsCheckedRetired = true;
                Agent.IsCheckedAccidentInsurance = true;
                Agent.IsCheckedCargoInsurance = true;
                Agent.DriverLicense = "1234567890";
                Agent.VehicleNumber = "경기3바1234";
                Agent.CertificationID = "1234567890";
                Agent.CertificationName = "실명이름";

                Agent.PerformanceDeposit = 123450;
                Agent.PartnerPerformanceDepositEnabled = true;
                Agent.CanEditPerformanceDeposit = true;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        #endregion

        #region Overrides

        protected override void OnClosed()
        {
            base.OnClosed();
            Agent.SelectionPartnerChanged -= Agent_SelectionPartnerChanged;
        }

        /// <summary>
        /// async void because it is a command handler. SetAuthority runs first because the
        /// partner-change handler and the deposit refresh read UserType.
        /// </summary>
        protected override async void OnLoaded()
        {
            IsLoading = true;
            SetAuthority();

            PartnerList = MethodHelper.CreatePartnerList(true);
              
            // IsLoading stays true until the bank list arrives.
            BankList = await MethodHelper.CreateBankList();

            IsLoading = false;
        }

        #endregion

        #region Helpers

        private void SetAuthority()
        {
            var user = _userSettingsService.User;
            // A user with no manager type is treated as EMPTY, which matches none of the ADMIN,
            // PARTNER or OPERATOR checks below.
            UserType = user.ManagerType.GetValueOrDefault(ManagerType.EMPTY);
            HasExtraAuthority = user.IsAgentEditEnabled;
        }

        #endregion

        #region Privates

        private async void CheckId()
        {
            // An empty or whitespace id shows a prompt and skips the server check, leaving
            // IsConfirmedUserId unchanged.
            if (string.IsNullOrWhiteSpace(Agent.UserId))
            {
                _alertService.ShowMessage(Resources.msg_input_id);
                return;
            }

            IsLoading = true;

            // The result is stored on the form, where it can mark the id as confirmed.
            Agent.IsConfirmedUserId = await MethodHelper.CheckId(Agent.UserId);

            IsLoading = false;
        }

        private void SearchAddress()
        {
            // The handler is live only while NavigateTo runs. It is removed right after, so an
            // Address sent with this token later is not applied.
            WeakReferenceMessenger.Default.Register<Address, string>(this, "AgentAdditionViewModel", (r, address) =>
            {
                Agent.Address = address;
            });

            _navigationService.NavigateTo(ViewModelType.SearchAddress);

            WeakReferenceMessenger.Default.Unregister<Address, string>(this, "AgentAdditionViewModel");
        }

        private void SelectPartnerForAdmin()
        {
            // Same register, navigate, unregister pattern as SearchAddress, applied to partner
            // selection.
            WeakReferenceMessenger.Default.Register<Partner, string>(this, "AgentAdditionViewModel", (r, partner) =>
            {
                Agent.SelectedPartner = partner;
            });

            _navigationService.NavigateTo(ViewModelType.PartnerSelectionForAdmin);

            WeakReferenceMessenger.Default.Unregister<Partner, string>(this, "AgentAdditionViewModel");
        }

        private async Task<bool> CheckIfEnabledPartnerPerformanceDepositAsync(long partnerId)
        {
            IApiResponse<PartnerPerformanceDeposit> response = await _partnerService.GetPartnerPerformanceDepositAsync(partnerId);

            // A failed request shows the API error and reports the deposit as disabled instead of
            // throwing.
            if (response.IsSuccess)
            {
                return response.Data.Enable;
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
                return false;
            }
        }

        private async Task TryAddAgentAsync()
        {
            // Invalid input shows only the first error message and sends no request.
            if (Agent.Validate() == false)
            {
                _alertService.ShowMessage(Agent.GetFirstErrorMessage(), Resources.error, MessageBoxImage.None, MessageBoxButton.OK, false);
                return;
            }

            IsLoading = true;

            // Any exception from the request is shown and logged. Because it is caught here,
            // IsLoading is always reset afterwards.
            try
            {
                await AddAgentAsync();
            }
            catch (Exception ex)
            {
                _alertService.ShowError(ex);
                _logger.Error(ex);
            }

            IsLoading = false;
        }

        private async Task AddAgentAsync()
        {
            var response = await _partnerService.AddAgentAsync(Agent.GetAgentCreateInfo());

            if (response.IsSuccess)
            {
                // The popup is removed from navigation before the close message goes to the
                // caller.
                _navigationService.Remove(this);
                SendCloseMessage();
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);

                // This error means the deposit setting no longer matches the partner. Re-querying
                // it updates the field's enabled and editable state so the user can correct it.
                if (response.Error.ErrorCode == ErrorCode.NOT_ALLOW_SET_PERFORMANCE_DEPOSIT_VALUE)
                {
                    await RefreshPartnerPerformanceDepositAsync();
                }
            }
        }

        private void Agent_SelectionPartnerChanged(object sender, EventArgs e)
        {
            // Non-admins who pick a partner other than their own always get FullTime, overriding
            // any earlier choice.
            if (UserType != ManagerType.ADMIN && Agent.BelongsToUserPartner == false)
            {
                Agent.EmploymentType = EmploymentType.FullTime;
            }

            // Fire-and-forget: the handler is synchronous, so the refresh result is discarded and
            // runs on its own.
            _ = RefreshPartnerPerformanceDepositAsync();
        }

        private async Task RefreshPartnerPerformanceDepositAsync()
        {
            // Cleared first, so a missing partner id or an OPERATOR user ends with the deposit
            // disabled.
            Agent.PartnerPerformanceDepositEnabled = false;

            if (Agent.SelectedPartner?.Id is long partnerId && UserType != ManagerType.OPERATOR)
            {
                Agent.PartnerPerformanceDepositEnabled = await CheckIfEnabledPartnerPerformanceDepositAsync(Agent.SelectedPartner.Id.Value);
            }

            // Editable only when all three hold. For example, a PARTNER with an enabled deposit on
            // their own partner gets true; an ADMIN always gets false.
            Agent.CanEditPerformanceDeposit = UserType == ManagerType.PARTNER && Agent.PartnerPerformanceDepositEnabled && Agent.BelongsToUserPartner;

            Agent.ResetPerformanceDepositIfNull();
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(AgentAdditionViewModel));

        #endregion
    }
}
