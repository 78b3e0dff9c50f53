/*
 * Shows which stores are hidden from one agent and lets a partner manager change that set. Loaded
 * fetches the agent's unshared stores into Stores and keeps the fetched list in _originStores.
 * NavigateTargetStores opens a picker with the current items and listens on the messenger for a
 * new candidate list, which SetCandidateStores merges back in the fetched order.
 * SaveUnsharedStoresAsync checks the manager password, asks for confirmation, sends the ids of the
 * unchecked items and then reloads from the server. After each successful fetch and each merge,
 * IsIncludedOtherPartnerStore is recomputed against the user's current partner or multi-partner
 * set.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

#endregion

namespace ObleMex.Core.Presentation.ViewModel.Popup.SubPage;

public class AgentUnsharedStoresViewModel : ManagerViewModelBase, IAgentManagementPart
{
    private readonly IAlertService _alertService;
    private readonly IAuthService _authService;
    private readonly IApiErrorService _apiErrorService;
    private readonly Agent _agent;
    private readonly INavigationService _navigationService;
    private readonly IPartnerService _partnerService;
    private readonly IUserSettingsService _userSettingsService;

    /// <summary>
    /// List last returned by the server; null until the first successful fetch. SetCandidateStores
    /// uses it to reuse the fetched instances and their order.
    /// </summary>
    private List<UnsharedStore> _originStores;
    private bool _isIncludedOtherPartnerStore;
    private string _managerPassword;
    private bool _isLoading;

    private ICommand _navigateTargetStoresCommand;
    private ICommand _saveCommand;

    public event EventHandler ForceClosed;

    public AgentManagementPart PartType => AgentManagementPart.UnsharedStores;

    public string Title => Resources.unshared_stores;

    /// <summary>
    /// Editing is allowed only for a partner-type manager whose current partner is the agent's own
    /// partner; both conditions must hold.
    /// </summary>
    public bool CanEdit => _userSettingsService.User.ManagerType == ManagerType.PARTNER
                           && _agent.Partner.Id == _userSettingsService.User.CurrentPartner.Id;

    public bool IsIncludedOtherPartnerStore
    {
        get => _isIncludedOtherPartnerStore;
        set => SetProperty(ref _isIncludedOtherPartnerStore, value);
    }

    /// <summary>
    /// True when any item is checked or the collection reports that not every item is applied; how
    /// those flags are set is decided inside UnsharedStoreCollection.
    /// </summary>
    public bool HasChanged => Stores.CheckedItems.Any() || !Stores.AllApplied;

    public string ManagerPassword
    {
        get => _managerPassword;
        set => SetProperty(ref _managerPassword, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    /// <summary>
    /// Each command is created on first access and the same instance is returned afterwards, so a
    /// binding always sees one command object.
    /// </summary>
    public ICommand NavigateTargetStoresCommand => _navigateTargetStoresCommand ??= new RelayCommand(NavigateTargetStores);
    public ICommand SaveCommand => _saveCommand ??= new RelayCommand(async () => await SaveUnsharedStoresAsync());

    public UnsharedStoreCollection Stores { get; } = new();

    public AgentUnsharedStoresViewModel(
        Agent agent,
        IAuthService authService,
        IPartnerService partnerService,
        IUserSettingsService userSettingsService,
        INavigationService navigationService,
        IAlertService alertService,
        IApiErrorService apiErrorService)
    {
        _agent = agent;
        _authService = authService;
        _partnerService = partnerService;
        _userSettingsService = userSettingsService;
        _navigationService = navigationService;
        _alertService = alertService;
        _apiErrorService = apiErrorService;
    }

    /// <summary>
    /// Parameterless constructor for the designer only: it fills Stores with sample rows in design
    /// mode and throws DesignTimeConstructorException otherwise, so runtime instances must come
    /// through the injected constructor.
    /// </summary>
    public AgentUnsharedStoresViewModel()
    {
        if (IsInDesignMode)
        {
            IsIncludedOtherPartnerStore = true;
            Stores.Add(new UnsharedStore
            {
                Name = "[가1]★샘플포케★*조리시간픽업*",
                ManageType = StoreManageType.Local,
                MonitoringPartnerName = "샘플선릉지점",
                Status = StoreStatus.Operating,
                CreatedAt = DateTime.Now
            }, true);
            Stores.Add(new UnsharedStore
            {
                Name = "[가1]★샘플카페★*나와있음*",
                ManageType = StoreManageType.Corporate,
                MonitoringPartnerName = "샘플선릉지점",
                Status = StoreStatus.Operating
            });
            Stores.Add(new UnsharedStore
            {
                Name = "[등]★샘플한식(1층건물안)★",
                ManageType = StoreManageType.Local,
                MonitoringPartnerName = "샘플선릉지점",
                Status = StoreStatus.Operating
            });
            Stores.Add(new UnsharedStore
            {
                Name = "[가2]★샘플요거트★*10분픽업*",
                ManageType = StoreManageType.Corporate,
                MonitoringPartnerName = "강남_역삼지점",
                Status = StoreStatus.Operating,
                CreatedAt = DateTime.Now
            }, true);
            Stores.Add(new UnsharedStore
            {
                Name = "[가2]★*10분픽업*샘플키친",
                ManageType = StoreManageType.Local,
                MonitoringPartnerName = "강남_역삼지점",
                Status = StoreStatus.Operating,
                CreatedAt = DateTime.Now
            }, true);
            Stores.Add(new UnsharedStore
            {
                Name = "[가2]★*10분픽업*샘플키친",
                ManageType = StoreManageType.Local,
                MonitoringPartnerName = "강남_역삼지점",
                Status = StoreStatus.Operating,
                CreatedAt = DateTime.Now
            });
            Stores.Add(new UnsharedStore
            {
                Name = "[하]★샘플김밥★*10분픽업*",
                ManageType = StoreManageType.Corporate,
                MonitoringPartnerName = "샘플선릉지점",
                Status = StoreStatus.Operating,
                CreatedAt = DateTime.Now
            });
            Stores.Add(new UnsharedStore
            {
                Name = "[가3]★샘플만두★*15분픽업*",
                ManageType = StoreManageType.Local,
                MonitoringPartnerName = "테스트지점",
                Status = StoreStatus.Operating,
                CreatedAt = DateTime.Now
            });
            Stores.Add(new UnsharedStore
            {
                Name = "[가3]★샘플파스타★*10분픽업*",
                ManageType = StoreManageType.Local,
                MonitoringPartnerName = "테스트지점",
                Status = StoreStatus.Operating,
                CreatedAt = DateTime.Now
            });
        }
        else
        {
            throw new DesignTimeConstructorException();
        }
    }

    public void Closed()
    {
    }

    /// <summary>
    /// The view calls this without awaiting it; the fetch runs on its own after the call returns.
    /// </summary>
    public async void Loaded()
    {
        await GetUnsharedStoresAsync();
    }

    private async Task GetUnsharedStoresAsync()
    {
        IsLoading = true;
        // Clearing first means the list is empty while the request is in flight, and it stays
        // empty if the request fails.
        Stores.Clear();

        IApiResponse<UnsharedStores> response = await _partnerService.GetAgentUnsharedStoresAsync(_agent.Id.Value);
        if (response.IsSuccess)
        {
            // A null Stores list from the server adds nothing and leaves _originStores null, so
            // later merges treat every candidate as new.
            response.Data.Stores?.ForEach(store => Stores.Add(store));
            _originStores = response.Data.Stores;

            // Recomputed only after a successful fetch; on failure the flag keeps its previous
            // value.
            CheckIncludedOtherPartnerStore();
        }

        _apiErrorService.ShowMessage(response.Error);
        IsLoading = false;
    }

    private async Task SaveUnsharedStoresAsync()
    {
        var isValidManagerPassword = await ValidateManagerPassword();
        if (!isValidManagerPassword)
        {
            return;
        }

        // The confirmation text is formatted with the number of unchecked stores, which is the
        // same set whose ids are sent below.
        var confirmed = _alertService.ShowQuestion(string.Format(Resources.save_unshared_stores_confirm, Stores.UncheckedItems.Count()));
        if (!confirmed)
        {
            return;
        }

        IsLoading = true;

        WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Management_AgentManagement, "미노출 상점 저장"));

        // The request body holds only the ids of unchecked items; checked items are left out.
        IApiResponse<bool> response = await _partnerService.UpdateAgentUnsharedStoresAsync(
            _agent.Id.Value,
            Stores.UncheckedItems.Select(store => store.Id).ToList());

        if (response.IsSuccess && response.Data)
        {
            _alertService.ShowMessage(Resources.already_saved_unshared_stores_guide, Resources.save_unshared_stores_guide_title);
        }

        _apiErrorService.ShowMessage(response.Error);
        ManagerPassword = string.Empty;
        IsLoading = false;

        // Reloading clears Stores and refills it from the server, so the checked and unchecked
        // state shown afterwards is whatever the server now returns, not the edited state.
        await GetUnsharedStoresAsync();
    }

    private void CheckIncludedOtherPartnerStore()
    {
        // Null when the user has no current partner, which the next check treats the same as
        // belonging to a different partner.
        var currentPartnerId = _userSettingsService.User.CurrentPartner?.Id;
        
        // 현재 파트너가 아닌 경우 MonitoringPartnerName을 확인하지 않음
        if (!currentPartnerId.HasValue || _agent.Partner.Id != currentPartnerId)
        {
            IsIncludedOtherPartnerStore = false;
            return;
        }

        // 현재 파트너인 경우에만 MonitoringPartnerName 확인
        if (_userSettingsService.IsUsedMultiPartnerMonitoring)
        {
            // With multi-partner monitoring on, every monitored partner id counts as the user's
            // own; otherwise only the current partner id does.
            IsIncludedOtherPartnerStore = Stores.CheckIncludedOtherPartnerStore(_userSettingsService.MultiPartners.Select(e => e.PartnerId).ToList());
        }
        else
        {
            IsIncludedOtherPartnerStore = Stores.CheckIncludedOtherPartnerStore(currentPartnerId.Value);
        }
    }

    private void NavigateTargetStores()
    {
        // The handler is registered under this type's name as token and removed as soon as
        // NavigateTo returns, so candidate lists are accepted only while that call is running.
        WeakReferenceMessenger.Default.Register<List<UnsharedStore>, string>(this, GetType().Name, (r, candidateStores) => SetCandidateStores(candidateStores));

        _navigationService.NavigateTo(
            ViewModelType.UnsharedTargetStores,
            new object[]
            {
                Stores.Select(e => e.Item).ToList(),
            });

        WeakReferenceMessenger.Default.Unregister<List<UnsharedStore>, string>(this, GetType().Name);
    }

    private void SetCandidateStores(IList<UnsharedStore> candidateStores)
    {
        Stores.Clear();

        // Stores found in the fetched list reuse that instance and its index; new ones get -1 and
        // sort first. Example: fetched [A, B, C] and candidates [X, C, A] give X(-1), C(2), A(0),
        // so Stores becomes X, A, C. OrderBy is stable, so several new stores keep their candidate
        // order.
        candidateStores.Select(s =>
                {
                    var index = _originStores?.FindIndex(o => o.Id == s.Id) ?? -1;
                    return new { Order = index, Store = index == -1 ? s : _originStores[index] };
                })
                .OrderBy(x => x.Order)
                .ForEach(x => Stores.Add(x.Store))
            ;

        CheckIncludedOtherPartnerStore();
    }

    private async Task<bool> ValidateManagerPassword()
    {
        // On failure the password is cleared, so it must be typed again before the next save.
        var isValid = await MethodHelper.ValidateManagerPassword(ManagerPassword, _authService, _alertService, _userSettingsService);

        if (isValid == false)
        {
            ManagerPassword = string.Empty;
        }

        return isValid;
    }
}
