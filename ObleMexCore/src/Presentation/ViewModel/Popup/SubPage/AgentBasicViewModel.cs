/*
 * Backs the basic-information sub page of an agent management popup. It copies a loaded Agent into
 * the editable AgentManagementForUpdate form, uses the signed-in user's role to decide which
 * fields may be edited, and saves or deletes the agent through the partner service. Loaded must
 * run first: it sets the role flags, then fills the form and fetches the performance deposit at
 * the same time. A change of selected partner resets role-restricted fields and queries partner
 * policies again. Saving and deleting both need the manager password; a successful save broadcasts
 * the updated agent and replaces OrigSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup.SubPage
{
    /// <summary>
    /// Acts as the Basic part of the agent management popup. It keeps two copies of the agent:
    /// OrigSource is the last server-confirmed state, and Agent is the copy the form edits.
    /// </summary>
    public class AgentBasicViewModel : ManagerViewModelBase, IAgentManagementPart
    {
        private readonly IAuthService _authService;
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;
        private readonly static ILog _logger = LogManager.GetLogger(typeof(AgentBasicViewModel));
        /// <summary>
        /// Raised after a successful delete, or after a save fails with an error meaning this agent
        /// can no longer be edited here, so whatever hosts this page can react.
        /// </summary>
        public event EventHandler ForceClosed;

        private Agent _origSource;
        /// <summary>
        /// Serves as the baseline for HasChanged and as the source the partner-change handler
        /// restores fields from. It is replaced by the server's copy after each successful save.
        /// </summary>
        public Agent OrigSource
        {
            get => _origSource;
            set => SetProperty(ref _origSource, value);
        }

        /// <summary>
        /// The form edits this one instance. Its properties are rewritten but the object itself is
        /// never replaced, so bindings to it stay valid.
        /// </summary>
        public AgentManagementForUpdate Agent { get; } = new AgentManagementForUpdate();

        public AgentManagementPart PartType => AgentManagementPart.Basic;

        public string Title => Resources.basic_info;

        public bool IsUsedMultiPartnerMonitoring => _userSettingsService.IsUsedMultiPartnerMonitoring;

        private ManagerType _userType;
        public ManagerType UserType
        {
            get => _userType;
            set => SetProperty(ref _userType, value);
        }

        /// <summary>
        /// True only for ADMIN. SetAgent uses it to choose between the agent's own Partner object
        /// and an entry from PartnerList.
        /// </summary>
        public bool IsAdmin => UserType == ManagerType.ADMIN;

        private bool _hasExtraAuthority;
        public bool HasExtraAuthority
        {
            get => _hasExtraAuthority;
            set => SetProperty(ref _hasExtraAuthority, value);
        }

        private bool _isAgentAiDispatchEnabled;
        public bool IsAgentAiDispatchEnabled
        {
            get => _isAgentAiDispatchEnabled;
            set => SetProperty(ref _isAgentAiDispatchEnabled, value);
        }

        private List<Partner> _partnerList;
        public List<Partner> PartnerList
        {
            get => _partnerList;
            set => SetProperty(ref _partnerList, value);
        }

        /// <summary>
        /// Compares the update payload built from the form with OrigSource, so OrigSource and its
        /// Partner must be set. Dates are compared by day only: two values on the same day at
        /// different times count as equal. The deposit is compared only while the partner has the
        /// performance deposit enabled. Purchase permission is compared only when the payload
        /// carries a value.
        /// </summary>
        public bool HasChanged 
        {
            get
            {
                AgentUpdateInfo info = Agent.GetAgentUpdateInfo();

                return !(  OrigSource.Partner.Id == info.PartnerId
                        && OrigSource.Name == info.Name
                        && OrigSource.Notes == info.Notes
                        && OrigSource.EmploymentType == info.EmploymentType
                        && OrigSource.EmploymentStatus == info.EmploymentStatus
                        && OrigSource.JoinedAt?.Date == info.JoinedAt?.Date
                        && OrigSource.LeftAt?.Date == info.LeftAt?.Date
                        && OrigSource.RetiredAt?.Date == info.RetiredAt?.Date
                        && OrigSource.LimitOrderCount == info.LimitOrderCount
                        && (!Agent.PartnerPerformanceDepositEnabled || OrigSource.PerformanceDeposit == info.PerformanceDepositAmount)
                        && (info.PurchasePermissionActivation == null || OrigSource.HasPurchasePermission == info.PurchasePermissionActivation)
                        && OrigSource.AgentPersonalExtraChargeActive == info.AgentPersonalExtraChargeActive
                        && OrigSource.AgentPersonalExtraChargeAmount == info.AgentPersonalExtraChargeAmount
                        && OrigSource.CriminalRecordCheckStatus == info.CriminalRecordCheckStatus);
            }
        }

        private string _managerPassword;
        /// <summary>
        /// Re-entered by the user to confirm a save or delete. It is cleared after a failed check
        /// and after a successful save.
        /// </summary>
        public string ManagerPassword
        {
            get => _managerPassword;
            set => SetProperty(ref _managerPassword, value);
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        private ICommand _saveAgentCommand;
        public ICommand SaveAgentCommand
        {
            get
            {
                // The command is created on first access and reused after that. The same pattern
                // is used for DeleteAgentCommand.
                return _saveAgentCommand ??
                    (_saveAgentCommand = new RelayCommand(SaveAgent));
            }
        }

        private ICommand _deleteAgentCommand;
        public ICommand DeleteAgentCommand
        {
            get
            {
                return _deleteAgentCommand ??
                    (_deleteAgentCommand = new RelayCommand(DeleteAgent));
            }
        }

        /// <summary>
        /// Only stores the dependencies and the original agent; the form is filled later by Loaded.
        /// The extra-charge limits from the settings metadata are copied onto the form so it can
        /// check the amount's range.
        /// </summary>
        public AgentBasicViewModel(Agent agent, IAuthService authService, IPartnerService partnerService, IUserSettingsService userSettingsService, IAlertService alertService, IApiErrorService apiErrorService)
        {
            _authService = authService;
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;

            OrigSource = agent;

            Agent.AgentPersonalExtraChargeMinAmountLimit = _userSettingsService.MetaData.AgentPersonalExtraChargeMinAmount;
            Agent.AgentPersonalExtraChargeMaxAmountLimit = _userSettingsService.MetaData.AgentPersonalExtraChargeMaxAmount;
        }

        public AgentBasicViewModel()
        {
            // This parameterless constructor exists for the designer. Outside design mode it
            // throws, so runtime code must use the constructor that takes services. The values
            // below only fill the designer preview.
            if (ViewModelBase.IsInDesignMode)
            {
                // in design mode
                UserType = ManagerType.ADMIN;
                Agent.Number = "A01A15A01001012";
                PartnerList = new List<Partner>
                {
                    new Partner { Name = "A지점" },
                    new Partner { Name = "B지점" },
                    new Partner { Name = "C지점" },
                };
                Agent.SelectedPartner = PartnerList[0];
                Agent.Name = "홍길동";
                Agent.UserId = "ralnolin";
                Agent.PhoneNumber1 = "0101231234";
                Agent.PhoneNumber2 = "021231234";
                Agent.Email = "agent@mail.example";
                Agent.Address = new Address
                {
                    CityDo = "서울특별시",
                    GuGun = "강남구",
                    EupMyunDong = "역삼동",
                    BunjiFirstNo = "100",
                    BunjiSecondNo = "1",
                    RoadName = "샘플로",
                    BuildingFirstNo = "100"
                };
                Agent.Notes = "비고";
                Agent.CreatedAt = DateTime.Now;
                Agent.JoinedAt = DateTime.Now;
                Agent.VirtualAccountNumber = "농협중앙회 123-4567-890-1234";
                Agent.SelectedBank = new Bank { Name = "신한" };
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
                ManagerPassword = "123123";
                Agent.PerformanceDeposit = 80950;
                Agent.PartnerPerformanceDepositEnabled = true;
                Agent.HasPurchasePermissionEditPolicy = true;
                Agent.CanEditPerformanceDeposit = true;
                Agent.CriminalRecordCheckStatus = CriminalRecordCheckStatus.Approved;
            }
            else
                throw new DesignTimeConstructorException();
        }

        /// <summary>
        /// SetAuthority must run before the tasks start: GetPerformanceDepositAsync checks UserType
        /// and SetAgent checks IsAdmin. Both tasks run at the same time. If either throws, the
        /// awaited WhenAll rethrows one exception, which gives a single alert and log entry, and
        /// IsLoading is still reset.
        /// </summary>
        public async void Loaded()
        {
            IsLoading = true;

            // Basic 정보에 대한 권한 체크
            SetAuthority();

            try
            {
                // Basic Agent 정보 세팅. 여러 API 를 비동기적으로 실행함.
                await System.Threading.Tasks.Task.WhenAll(
                    SetAgent(OrigSource),
                    GetPerformanceDepositAsync(OrigSource.Id.Value)
                );
            }
            catch (Exception e)
            {
                _alertService.ShowError(e);
                _logger.Error(e);
            }

            IsLoading = false;
        }

        /// <summary>
        /// Detaches the partner-change handler that SetAgent attached, so the form stops calling
        /// back into this view model.
        /// </summary>
        public void Closed()
        {
            Agent.SelectionPartnerChanged -= Agent_SelectionPartnerChanged;
        }

        private void SetAuthority()
        {
            UserInfo user = _userSettingsService.User;

            // A missing manager type becomes EMPTY. EMPTY matches none of the ADMIN, PARTNER or
            // OPERATOR checks, so every role-gated edit flag comes out false.
            UserType = user.ManagerType ?? ManagerType.EMPTY;
            HasExtraAuthority = user.IsAgentEditEnabled;
        }

        /// <summary>
        /// Returns the partner's Enable flag on success. On failure it shows the API error and
        /// returns false, so a failed lookup counts as disabled.
        /// </summary>
        private async Task<bool> CheckIfEnabledPartnerPerformanceDepositAsync(long partnerId)
        {
            IApiResponse<PartnerPerformanceDeposit> response = await _partnerService.GetPartnerPerformanceDepositAsync(partnerId);

            if (response.IsSuccess)
                return response.Data.Enable;

            _apiErrorService.ShowMessage(response.Error);
            return false;
        }

        private async Task GetPerformanceDepositAsync(long agentId)
        {
            // Operators never load the deposit, and the deposit is never marked editable for them.
            if (UserType == ManagerType.OPERATOR)
                return;

            IApiResponse<AgentPerformanceDeposit> response = await _partnerService.GetAgentPerformanceDepositAsync(agentId);
            if (response.IsSuccess)
            {
                // The amount goes into both copies so HasChanged does not see the freshly loaded
                // deposit as an edit.
                OrigSource.PerformanceDeposit
                    = Agent.PerformanceDeposit 
                    = response.Data.Amount;
                return;
            }

            _apiErrorService.ShowMessage(response.Error);
        }

        /// <summary>
        /// Order matters: form validation runs first, then the manager password check, and only
        /// then the server call. A failure at either check stops the save before IsLoading is set.
        /// </summary>
        private async void SaveAgent()
        {
            if (!Agent.Validate())
            {
                _alertService.ShowMessage(Agent.GetFirstErrorMessage(), Resources.error, MessageBoxImage.None, MessageBoxButton.OK, false);
                return;
            }

            bool validResult = await ValidateManagerPassword();

            if (!validResult)
                return;

            IsLoading = true;

            try
            {
                await SaveAgentAsync();
                // Runs after OrigSource may have been replaced by the server's copy. It reloads
                // the deposit so both copies hold the server's current amount.
                await GetPerformanceDepositAsync(OrigSource.Id.Value);
            }
            catch (Exception e)
            {
                _alertService.ShowError(e);
                _logger.Error(e);
            }

            IsLoading = false;
        }

        private async Task SaveAgentAsync()
        {
            IApiResponse<Agent> response = await _partnerService.UpdateAgentAsync(Agent.GetAgentUpdateInfo());

            if (response.IsSuccess)
            {
                // Sent with the token "ManagementAgentViewModel", so only recipients registered
                // with that token receive the updated agent.
                WeakReferenceMessenger.Default.Send(response.Data, "ManagementAgentViewModel");
                ManagerPassword = string.Empty;
                OrigSource = response.Data;
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);

                // The first four codes mean this page can no longer edit the agent, so ForceClosed
                // is raised. The deposit codes mean the partner's deposit setting changed, so the
                // flag is refreshed first and then the amount is reloaded. Any other code only
                // shows the message.
                switch (response.Error.ErrorCode)
                {
                    case ErrorCode.CAN_ONLY_UPDATE_OWN_AGENT:
                    case ErrorCode.AGENT_DOES_NOT_ALLOW_OPERATOR:
                    case ErrorCode.AGENT_DOES_NOT_EXIST:
                    case ErrorCode.CRIMINAL_RECORD_CHECK_INVALID_STATUS_CHANGE:
                        ForceClosed?.Invoke(this, EventArgs.Empty);
                        break;

                    case ErrorCode.CAN_NOT_MODIFY_PERFORMANCE_DEPOSIT:
                    case ErrorCode.DISABLED_USING_PERFORMANCE_DEPOSIT:
                        await RefreshPartnerPerformanceDepositAsync();
                        await GetPerformanceDepositAsync(OrigSource.Id.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// The password is checked before the confirmation question. The message is formatted with
        /// the agent's name from the form. Either a failed check or a declined question ends the
        /// method before loading starts.
        /// </summary>
        private async void DeleteAgent()
        {
            string msg = string.Format(Resources.alert_delete_agent, Agent.Name);

            {
                bool result = await ValidateManagerPassword();

                if (!result)
                    return;
            }

            {
                bool cfRes = _alertService.ShowQuestion(msg, Resources.delete_partner);

                if (!cfRes)
                    return;
            }

            IsLoading = true;

            await DeleteAgentAsync();
            
            IsLoading = false;
        }

        /// <summary>
        /// On success, ForceClosed is raised. On failure, only the API error is shown. The caller
        /// resets IsLoading in both cases.
        /// </summary>
        private async Task DeleteAgentAsync()
        {
            IApiResponse response = await _partnerService.RemoveAgentAsync(Agent.AgentId);

            if (response.IsSuccess)
            {
                ForceClosed?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// The AI dispatch flag is set first because RefreshAgentPurchasePermissionEditPolicyAsync
        /// reads it. When the agent is moved to a partner outside the user's own, non-admins get
        /// the restricted fields restored from OrigSource and the personal extra charge switched
        /// off, so edits to those fields are not carried over.
        /// </summary>
        private void Agent_SelectionPartnerChanged(object sender, EventArgs e)
        {
            IsAgentAiDispatchEnabled = Agent.SelectedPartner?.IsAiDispatchEnabled ?? false;

            if (UserType != ManagerType.ADMIN && Agent.BelongsToUserPartner == false)
            {
                Agent.EmploymentType = OrigSource.EmploymentType;
                Agent.HasLimitOrderCountPolicy = OrigSource.HasLimitOrderCountPolicy ?? false;
                Agent.LimitOrderCount = OrigSource.LimitOrderCount;
                Agent.HasPurchasePermission = OrigSource.HasPurchasePermission;
                Agent.AgentPersonalExtraChargeActive = false;
                Agent.AgentPersonalExtraChargeAmount = null;
            }

            // The criminal record status is always restored from OrigSource on a partner change.
            // It is editable only for PARTNER users when the agent belongs to their partner.
            Agent.CriminalRecordCheckStatus = OrigSource.CriminalRecordCheckStatus;
            Agent.CanEditCriminalRecordCheckStatus = UserType == ManagerType.PARTNER && Agent.BelongsToUserPartner;

            // Both refreshes are started without awaiting. The handler returns while the policy
            // queries are still running, and the flags update when they complete.
            RefreshPartnerPerformanceDepositAsync();
            RefreshAgentPurchasePermissionEditPolicyAsync();
        }

        /// <summary>
        /// The enabled flag is cleared first so an earlier true value does not stay when no partner
        /// is selected, when the user is an operator, or when the lookup fails.
        /// </summary>
        private async Task RefreshPartnerPerformanceDepositAsync()
        {
            Agent.PartnerPerformanceDepositEnabled = false;

            if (Agent.SelectedPartner?.Id == null || UserType == ManagerType.OPERATOR)
                return;

            Agent.PartnerPerformanceDepositEnabled = await CheckIfEnabledPartnerPerformanceDepositAsync(Agent.SelectedPartner.Id.Value);

            // Editable only when all three conditions hold. For example, a PARTNER user whose
            // partner has deposits enabled, editing an agent of another partner, gets false.
            Agent.CanEditPerformanceDeposit
                = UserType == ManagerType.PARTNER
                && Agent.PartnerPerformanceDepositEnabled
                && Agent.BelongsToUserPartner;

            Agent.ResetPerformanceDepositIfNull();
        }

        /// <summary>
        /// The policy is only queried for agents of the user's own partner. For example, a PARTNER
        /// user on their own partner, with the policy enabled but AI dispatch on, still gets
        /// HasPurchasePermissionEditPolicy false, and so CanEditPurchasePermission false.
        /// </summary>
        private async Task RefreshAgentPurchasePermissionEditPolicyAsync()
        {
            Agent.HasPurchasePermissionEditPolicy = false;

            if (Agent.BelongsToUserPartner)
            {
                IApiResponse<AgentPurchasePermissionEditPolicy> response = await _partnerService.GetAgentPurchasePermissionEditPolicyAsync(Agent.SelectedPartner.Id.Value);

                if (response.IsSuccess)
                {
                    Agent.HasPurchasePermissionEditPolicy
                        = Agent.BelongsToUserPartner
                          && response.Data.IsEnabled
                          && IsAgentAiDispatchEnabled == false;
                }

                _apiErrorService.ShowMessage(response.Error);
            }

            // Edit permission also requires the PARTNER role on top of the policy flag.
            Agent.CanEditPurchasePermission
                = Agent.HasPurchasePermissionEditPolicy
                && UserType == ManagerType.PARTNER;
        }

        private async Task<bool> ValidateManagerPassword()
        {
            // Clearing the password on failure makes the user type it again before the next
            // attempt.
            bool result = await MethodHelper.ValidateManagerPassword(ManagerPassword, _authService, _alertService, _userSettingsService);

            if (!result)
                ManagerPassword = string.Empty;

            return result;
        }

        private async Task SetAgent(Agent agent)
        {
            // set Partner Data
            Agent.SelectionPartnerChanged -= Agent_SelectionPartnerChanged;
            Agent.SelectionPartnerChanged += Agent_SelectionPartnerChanged;

            PartnerList = MethodHelper.CreatePartnerList(true);

            // Admins get the agent's own Partner object. Other users get the matching entry from
            // PartnerList by id, or null when their list has no partner with that id.
            Agent.SelectedPartner = IsAdmin ? agent.Partner : PartnerList?.Find(p => p.Id == agent.Partner.Id);

            // The bank is matched by code against the bank list. It is null when the list is null
            // or has no matching code.
            Agent.SelectedBank = (await MethodHelper.CreateBankList())?.Find(b => b.Code == agent.BankAccount.Bank.Code); ;

            // set Agent Data
            Agent.AgentId = agent.Id;
            Agent.Number = agent.Number;
            Agent.Name = agent.Name;
            Agent.UserId = agent.User.UserId;
            Agent.PhoneNumber1 = agent.Contact.PhoneNumber1;
            Agent.PhoneNumber2 = agent.Contact.PhoneNumber2;
            Agent.Email = agent.User.Email;
            Agent.Address = agent.Address;
            Agent.Notes = agent.Notes;
            Agent.CreatedAt = agent.CreatedAt;
            Agent.JoinedAt = agent.JoinedAt;
            // An agent without a virtual account shows the resource text instead of an account
            // number.
            Agent.VirtualAccountNumber = agent.VirtualAccount?.ToString() ?? Resources.creating_account;
            Agent.AccountNumber = agent.BankAccount.AccountNumber;
            Agent.AccountHolder = agent.BankAccount.AccountHolder;
            Agent.EmploymentType = agent.EmploymentType;
            Agent.EmploymentStatus = agent.EmploymentStatus;
            Agent.LeftAt = agent.LeftAt;
            Agent.RetiredAt = agent.RetiredAt;
            // A null insurance flag shows as unchecked. The same rule applies to cargo insurance
            // and the limit-order-count policy below.
            Agent.IsCheckedAccidentInsurance = agent.HasAccidentInsurance ?? false; ;
            Agent.IsCheckedCargoInsurance = agent.HasCargoInsurance ?? false;
            Agent.AgentContractType = agent.ContractTypeName;
            Agent.DriverLicense = agent.DriverLicense;
            Agent.VehicleNumber = agent.VehicleNumber;
            Agent.CertificationID = agent.CertId;
            Agent.CertificationName = agent.CertName;
            Agent.WithholdingTaxEnabled = agent.WithholdingTaxEnabled;
            Agent.HasLimitOrderCountPolicy = agent.HasLimitOrderCountPolicy ?? false;
            Agent.UseAgentPairingLimitOfPartner = agent.UseAgentPairingLimitOfPartner;
            Agent.LimitOrderCount = agent.LimitOrderCount;
            Agent.PhotoUrl = agent.PhotoUrl;
            Agent.HasPurchasePermission = agent.HasPurchasePermission;
            Agent.AgentPersonalExtraChargeActive = agent.AgentPersonalExtraChargeActive;
            Agent.AgentPersonalExtraChargeAmount = agent.AgentPersonalExtraChargeAmount;
            Agent.CriminalRecordCheckStatus = agent.CriminalRecordCheckStatus;
        }
    }
}
