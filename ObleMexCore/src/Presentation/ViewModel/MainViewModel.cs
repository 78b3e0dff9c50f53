/*
 * Drives the main window of a manager client: it loads the signed-in user's settings and partner
 * data when the window loads, keeps balances, pickup delay, weather extra charge, order filtering
 * and preemptive assignment state in sync, and turns menu choices into page navigation. OnLoaded
 * reads the stored user, registers messenger handlers, then runs remote calls in sequence or in
 * parallel depending on the manager type, and any exception there logs the user out. After load,
 * state changes arrive as push events from the notification service and as messenger messages, and
 * commands send user changes back through the partner and payment services. Close detaches every
 * handler exactly once and is shared by window closing and Logout.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Enums;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.PushNotification;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel;

public class MainViewModel : ManagerViewModelBase
{
    /// <summary>
    /// Shared by every instance; used for the load failure in OnLoaded and the error path of
    /// ShowMcashTransactionAsync.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(typeof(MainViewModel));

    /// <summary>
    /// Services are injected once by the runtime constructor and never replaced; the design-time
    /// constructor leaves all of them null, so that instance must not reach any method that calls
    /// them.
    /// </summary>
    private readonly IPartnerService _partnerService;
    private readonly IAgentPersonalExtraChargeService _agentPersonalExtraChargeService;
    private readonly IOverloadService _overloadService;
    private readonly IPaymentService _paymentService;
    private readonly IAuthService _authService;
    private readonly IUserSettingsService _userSettingsService;
    private readonly INotificationService _notificationService;
    private readonly INavigationService _navigationService;
    private readonly IAlertService _alertService;
    private readonly ISoundService _soundService;
    private readonly IApiErrorService _apiErrorService;
    private readonly IAnalyticsService _analyticsService;

    /// <summary>
    /// Gate for the McashTransaction, OrderFiltering and PreemptiveAssignment commands. Unlike
    /// IsLoading, the setter asks for a CanExecute re-check on every assignment, even when the
    /// value does not change.
    /// </summary>
    private bool IsBusy
    {
        get => _isBusy;
        set
        {
            _isBusy = value;
            CommandHelper.NotifyCanExecuteChanged(this);
        }
    }

    /// <summary>
    /// Set to true by Close after handlers are detached, and never reset, so a second Close from
    /// OnClosing or Logout does nothing.
    /// </summary>
    private bool _closeResources;
    private bool _isBusy;

    /// <summary>
    /// Built in each constructor with the same notification, sound and settings services; its push
    /// handlers are attached and detached together with this view model's own handlers.
    /// </summary>
    public ToastViewModel Toast { get; }

    public string WindowTitle
    {
        get => _windowTitle;
        set => SetProperty(ref _windowTitle, value);
    }

    /// <summary>
    /// Gate for the pickup delay commands. Besides this class, any sender of a LoadingMessage with
    /// the MainViewModel token can toggle it, and command re-evaluation happens only when the value
    /// actually changes.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            var canNotifyChanged = SetProperty(ref _isLoading, value);
            if (canNotifyChanged)
            {
                CommandHelper.NotifyCanExecuteChanged(this);
            }
        }
    }
    public ManagerType ManagerType
    {
        get => _managerType;
        set => SetProperty(ref _managerType, value);
    }

    public double McashBalance
    {
        get => _mcashBalance;
        set => SetProperty(ref _mcashBalance, value);
    }

    public double McashPendingAmount
    {
        get => _mcashPendingAmount;
        set => SetProperty(ref _mcashPendingAmount, value);
    }

    /// <summary>
    /// Changing the menu navigates; assigning the value it already holds does nothing, so
    /// reselecting the same menu neither navigates nor refreshes the page.
    /// </summary>
    public MainMenu SelectedMainMenu
    {
        get => _selectedMainMenu;
        set
        {
            if (SetProperty(ref _selectedMainMenu, value))
            {
                ChangePage(value);
            }
        }
    }
    
    /// <summary>
    /// Opening the popup seeds the editable selection from the current server state. For example,
    /// with no delay set (None) the selection starts at Minute10 and the reason at 0; with
    /// Impossible set, the selection keeps Impossible and the stored reason. Closing the popup
    /// leaves the selection as it is.
    /// </summary>
    public bool IsOpenPickupDelay
    {
        get => _isOpenPickupDelay;
        set
        {
            var isOpen = SetProperty(ref _isOpenPickupDelay, value);
            // isOpen is true only when the stored value changed, so setting true twice seeds only
            // once.
            if (isOpen && value == true)
            {
                SelectedPickupDelayTime = CurrentPickupDelayTime == PickupDelayTime.None ? PickupDelayTime.Minute10 : CurrentPickupDelayTime;
                SelectedPickupDelayReason = CurrentPickupDelayTime == PickupDelayTime.Impossible ? CurrentPickupDelayReason : 0;
            }
        }
    }

    public PickupDelayTime SelectedPickupDelayTime
    {
        get => _selectedPickupDelayTime;
        set => SetProperty(ref _selectedPickupDelayTime, value);
    }

    public PickupDelayReason SelectedPickupDelayReason
    {
        get => _selectedPickupDelayReason;
        set => SetProperty(ref _selectedPickupDelayReason, value);
    }

    /// <summary>
    /// Last value confirmed by the server or a push event, as opposed to the Selected pair the
    /// popup edits.
    /// </summary>
    public PickupDelayTime CurrentPickupDelayTime
    {
        get => _currentPickupDelayTime;
        set => SetProperty(ref _currentPickupDelayTime, value);
    }

    /// <summary>
    /// A plain auto property with no change notification, so bindings to it do not update when it
    /// is reassigned.
    /// </summary>
    public PickupDelayReason CurrentPickupDelayReason { get; set; }

    public bool IsEnabledWeatherExtraCharge
    {
        get => _isEnabledWeatherExtraCharge;
        set => SetProperty(ref _isEnabledWeatherExtraCharge, value);
    }

    public bool IsEnabledOrderFiltering
    {
        get => _isEnabledOrderFiltering;
        set => SetProperty(ref _isEnabledOrderFiltering, value);
    }

    public bool IsAllowedPreemptiveAssignmentPolicy
    {
        get => _isAllowedPreemptiveAssignmentPolicy;
        set => SetProperty(ref _isAllowedPreemptiveAssignmentPolicy, value);
    }

    public bool IsEnabledPreemptiveAssignment
    {
        get => _isEnabledPreemptiveAssignment;
        set => SetProperty(ref _isEnabledPreemptiveAssignment, value);
    }

    public DateTime? InitialTime
    {
        get => _initialTime;
        set => SetProperty(ref _initialTime, value);
    }

    public bool HasPartnerSubmitOrderPermission
    {
        get => _hasPartnerSubmitOrderPermission;
        set => SetProperty(ref _hasPartnerSubmitOrderPermission, value);
    }

    public bool HasPartnerToAgentNoticePermission
    {
        get => _hasPartnerToAgentNoticePermission;
        set => SetProperty(ref _hasPartnerToAgentNoticePermission, value);
    }

    public bool IsAiDispatchEnabled
    {
        get => _isAiDispatchEnabled;
        set => SetProperty(ref _isAiDispatchEnabled, value);
    }

    public bool HasOrderFilteringPermission
    {
        get => _hasOrderFilteringPermission;
        set => SetProperty(ref _hasOrderFilteringPermission, value);
    }

    public bool HasStoreNoticePermission
    {
        get => _hasStoreNoticePermission;
        set => SetProperty(ref _hasStoreNoticePermission, value);
    }

    public bool HasPickupDelayPermission
    {
        get => _hasPickupDelayPermission;
        set => SetProperty(ref _hasPickupDelayPermission, value);
    }

    public int OverloadAwaitingCount
    {
        get => _overloadAwaitingCount;
        set => SetProperty(ref _overloadAwaitingCount, value);
    }

    /// <summary>
    /// Each command is built on first access and cached in its backing field; the lambdas are the
    /// CanExecute checks, re-run when IsBusy or IsLoading asks for it.
    /// </summary>
    public ICommand ShowViewCommand => _showViewCommand ??= new RelayCommand<ViewModelType>(ShowView, type => type != ViewModelType.None);
    public ICommand McashTransactionCommand => _mcashTransactionCommand ??= new RelayCommand(async () => await ShowMcashTransactionAsync(), () => IsBusy == false);
    public ICommand ShowOrderFilteringCommand => _showOrderFilteringCommand ??= new RelayCommand(ShowOrderFiltering, () => IsBusy == false);
    public ICommand ShowPreemptiveAssignmentCommand => _showPreemptiveAssignmentCommand ??= new RelayCommand(ShowPreemptiveAssignment, () => IsBusy == false);
    public ICommand SetPickupDelayCommand => _setPickupDelayCommand ??= new RelayCommand(SetPickupDelay, () => IsLoading == false);
    public ICommand UnsetPickupDelayCommand => _unsetPickupDelayCommand ??= new RelayCommand(UnsetPickupDelay, () => IsLoading == false);
    public ICommand ChangeWeatherExtraChargeCommand => _changeWeatherExtraChargeCommand ??= new RelayCommand(ChangeWeatherExtraCharge);
    public ICommand KeyDownCommand => _keyDownCommand ??= new RelayCommand<KeyEventArgs>(OnKeyDown);
    public ICommand MouseDownCommand => _mouseDownCommand ??= new RelayCommand<MouseEventArgs>(OnMouseDown);
    /// <summary>
    /// Opens whatever URL the settings service holds at the time of the click, not at construction.
    /// </summary>
    public ICommand BrowseVocCommand => _browseVocCommand ??= new RelayCommand(() => ProcessHelper.Run(_userSettingsService.VocUrl));

    /// <summary>
    /// None means no delay is set, so it is left out of the choices; the remaining values keep the
    /// order MethodHelper produces.
    /// </summary>
    public List<PickupDelayTime> PickupDelayTimeList { get; } = MethodHelper.CreateEnumList<PickupDelayTime>().Where(e => e != PickupDelayTime.None).ToList();

    /// <summary>
    /// Runtime constructor: only stores dependencies and builds the toast; no remote call happens
    /// until OnLoaded.
    /// </summary>
    public MainViewModel(IPartnerService partnerService,
        IAgentPersonalExtraChargeService agentPersonalExtraChargeService,
        IOverloadService overloadService,
        IPaymentService paymentService,
        IAuthService authService,
        IUserSettingsService userSettingsService,
        INotificationService notificationService,
        INavigationService navigationService,
        IAlertService alertService,
        ISoundService soundService,
        IApiErrorService apiErrorService,
        IAnalyticsService analyticsService)
    {
        _partnerService = partnerService;
        _agentPersonalExtraChargeService = agentPersonalExtraChargeService;
        _overloadService = overloadService;
        _paymentService = paymentService;
        _authService = authService;
        _userSettingsService = userSettingsService;
        _notificationService = notificationService;
        _navigationService = navigationService;
        _alertService = alertService;
        _soundService = soundService;
        _apiErrorService = apiErrorService;
        _analyticsService = analyticsService;

        Toast = new ToastViewModel(notificationService, soundService, userSettingsService);
    }

    /// <summary>
    /// Parameterless constructor for the XAML designer: fills sample values so bindings render, and
    /// throws outside design mode so it cannot be used at runtime.
    /// </summary>
    public MainViewModel()
    {
        if (IsInDesignMode)
        {
            WindowTitle = Resources.program_title;
            ManagerType = ManagerType.PARTNER;
            McashBalance = 9999999;
            McashPendingAmount = 23123;
            InitialTime = DateTime.Now;
            // Both pickup delay values get the first non-None entry of the list.
            SelectedPickupDelayTime = CurrentPickupDelayTime = PickupDelayTimeList[0];
            IsEnabledWeatherExtraCharge = true;
            IsAllowedPreemptiveAssignmentPolicy = true;
            HasPartnerSubmitOrderPermission = true;
            HasPartnerToAgentNoticePermission = true;
            OverloadAwaitingCount = 55;
            Toast = new ToastViewModel();
        }
        else
        {
            throw new DesignTimeConstructorException();
        }
    }

    /// <summary>
    /// Runs once the view has loaded. IsLoading stays true for the whole sequence so the pickup
    /// delay commands stay disabled, and the finally block clears it even when load fails and logs
    /// the user out.
    /// </summary>
    protected override async void OnLoaded()
    {
        IsLoading = true;

        try
        {
            var user = _userSettingsService.User;
            // The null-forgiving Value throws if the stored user has no manager type; that
            // exception lands in the catch and forces a logout.
            ManagerType = user.ManagerType!.Value;
            IsAiDispatchEnabled = user.IsAiDispatchEnabled;
            HasPartnerSubmitOrderPermission = user.HasPartnerSubmitOrderPermission;
            HasPartnerToAgentNoticePermission = user.HasPartnerToAgentNoticePermission;

            // Registered before any await so LoadingMessage, MainMenuMessage and logout messages
            // sent during load already reach this instance.
            RegisterMessages();
            _analyticsService.Initialize();
            InitializeWindowTitle(user.CurrentPartner?.Name);
            InitializeServerTimeSyncTimer();
            await InitializeMultiPartnerMonitoringAsync();

            // A manager of type EMPTY, or one without a partner of its own (an admin), gets no pickup
            // delay, overload, notification or weather data. The only thing applied for it is the
            // Setting page selection below.
            if (ManagerType != ManagerType.EMPTY && user.CurrentPartner is not null)
            {
                // Pickup delay, order filtering and store notice permissions are the inverse of AI
                // dispatch: with AI dispatch on, all three stay false.
                HasPickupDelayPermission = !IsAiDispatchEnabled;
                InitializePickupDelayTime(user);
                // Subscribes to overload counts before the remaining calls so the count badge can
                // update while they run.
                InitializeOverloadService();

                // Notification setup and the weather flag are fetched in parallel; if either
                // throws, awaiting WhenAll rethrows and the catch logs the user out.
                await Task.WhenAll(
                    InitializeNotificationAsync(user.CurrentUserNumber),
                    InitializeWeatherExtraChargeAsync(user));

                if (ManagerType == ManagerType.PARTNER)
                {
                    // Partner-only data, fetched in parallel after notifications are set up, so
                    // push handlers are already attached while these calls run.
                    await Task.WhenAll(
                        RefreshMcashAsync(),
                        CheckNewAdjustmentSchedulerAsync(),
                        InitializePreemptiveAssignment(),
                        _agentPersonalExtraChargeService.RefreshCargoOwnersAsync());

                    // A missing Partner reads as filtering off.
                    IsEnabledOrderFiltering = user.Partner?.OrderFilteringEnabled ?? false;
                    HasOrderFilteringPermission = !IsAiDispatchEnabled;
                    HasStoreNoticePermission = !IsAiDispatchEnabled;
                }
            }

            // Every successful load ends on the Setting page, whatever the manager type.
            SelectedMainMenu = MainMenu.Setting;
        }
        catch (Exception e)
        {
            // Any failure during load is treated as a broken session: the user sees a re-login
            // error, the exception is logged, and Logout returns to the login view.
            _alertService.ShowError(Resources.msg_error_re_login);
            _logger.Error(e);
            
            Logout();
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Window closing only detaches handlers and messages; it does not unsubscribe notifications or
    /// log out.
    /// </summary>
    protected override void OnClosing(CancelEventArgs args)
    {
        Close();
    }

    /// <summary>
    /// A partner name is wrapped in parentheses; without one, an empty string is used, so the title
    /// ends with a trailing space.
    /// </summary>
    private void InitializeWindowTitle(string? partnerName)
    {
        partnerName = partnerName is not null ? $"({partnerName})" : string.Empty;

        // Environments not listed here leave WindowTitle at its previous value.
        switch (CoreApp.Environment)
        {
            case ConfigEnvironment.DEV1:
            case ConfigEnvironment.QA1:
            case ConfigEnvironment.QA2:
            case ConfigEnvironment.QA3:
            case ConfigEnvironment.QA4:
            {
                // For example, QA1 with partner "A" gives "<program title>-QA1 (A)".
                WindowTitle = $"{Resources.program_title}-{CoreApp.Environment} {partnerName}";
                break;
            }
            case ConfigEnvironment.RELEASE:
            {
                // For example, RELEASE with partner "A" gives "<program title> (A)".
                WindowTitle = Resources.program_title + " " + partnerName;
                break;
            }
        }
    }

    /// <summary>
    /// Stores the server time once as InitialTime; nothing here repeats it.
    /// </summary>
    private void InitializeServerTimeSyncTimer()
    {
        InitialTime = ServerDateTime.Now;
    }

    /// <summary>
    /// The popup selection and the confirmed state both start from the partner's stored delay; a
    /// missing reason becomes reason value 0.
    /// </summary>
    private void InitializePickupDelayTime(UserInfo user)
    {
        SelectedPickupDelayTime = CurrentPickupDelayTime = user.CurrentPartner!.PickupDelayAtInMinutes;
        CurrentPickupDelayReason = user.CurrentPartner!.PickupDelayReason ?? 0;
    }

    /// <summary>
    /// On failure nothing is subscribed and no push handlers are attached, so later balance, pickup
    /// delay, weather, filtering and assignment changes arrive only through explicit refreshes.
    /// </summary>
    private async Task InitializeNotificationAsync(string userNumber)
    {
        var response = await _partnerService.GetPubnubAsync();
        if (response.IsSuccess)
        {
            // Keys and channel come from the partner service response; handlers are attached only
            // after the subscription is made.
            _notificationService.Setup(userNumber, response.Data.SubscribeKey, response.Data.CipherKey, null, true);
            _notificationService.Subscribe(response.Data.Channel);

            AddPushEventHandlers();
        }
    }

    private async Task InitializeWeatherExtraChargeAsync(UserInfo user)
    {
        // On failure the flag keeps its previous value; a successful response with no data means
        // disabled.
        var response = await _partnerService.IsWeatherExtraChargeEnabledAsync(user.CurrentPartner!.Id);
        if (response.IsSuccess)
        {
            IsEnabledWeatherExtraCharge = response.Data ?? false;
        }
    }

    /// <summary>
    /// Runs for every manager type before the partner checks in OnLoaded. A failed request shows
    /// the API error but leaves MultiPartners unchanged and does not throw, so load continues.
    /// </summary>
    private async Task InitializeMultiPartnerMonitoringAsync()
    {
        // EMPTY clears any previous multi-partner list instead of keeping a stale one.
        if (ManagerType == ManagerType.EMPTY)
        {
            _userSettingsService.MultiPartners = null;
            return;
        }

        var response = await _partnerService.GetMultiPartnersAsync();
        if (response.IsSuccess)
        {
            _userSettingsService.MultiPartners = response.Data?.ToList();
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error!);
        }
    }

    /// <summary>
    /// The returned task is not awaited; the count reaches OverloadAwaitingCount only through the
    /// AwaitingCountChanged handler subscribed first.
    /// </summary>
    private void InitializeOverloadService()
    {
        _overloadService.AwaitingCountChanged += OverloadService_AwaitingCountChanged;
        _overloadService.RefreshOverloadRequestAwaitingCountAsync();
    }

    private void ShowView(ViewModelType type)
    {
        _navigationService.NavigateTo(type);
    }

    /// <summary>
    /// Checks withdrawal permission, refreshes the stored user and balance, then opens the
    /// transaction view with the fresh balance. IsBusy disables the three busy-gated commands for
    /// the whole sequence and is cleared in finally, including on the early return.
    /// </summary>
    private async Task ShowMcashTransactionAsync()
    {
        try
        {
            IsBusy = true;

            var mcashWithdrawAllowStatus = await GetMcashWithdrawAllowStatusAsync();
            // A failed status request returns null, which also fails this check, so the user sees
            // both the API error and the not-allowed warning.
            if (mcashWithdrawAllowStatus != McashWithdrawAllowStatus.ALLOW)
            {
                _alertService.ShowMessage(Resources.msg_mcash_withdraw_notallow, Resources.mcash_withdraw_notallow, MessageBoxImage.Warning, MessageBoxButton.OK, false);
                return;
            }

            await RefreshUserInfoAsync();
            var mcash = await RefreshMcashAsync();
            // RefreshMcashAsync returns null when its request fails; the value is passed on as is.
            _navigationService.NavigateTo(ViewModelType.McashTransaction, mcash!);
        }
        catch (Exception e)
        {
            _alertService.ShowError(e);
            _logger.Error(e);
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// IsBusy is cleared as soon as the request returns, before navigation or the error message.
    /// </summary>
    private async void ShowOrderFiltering()
    {
        IsBusy = true;

        var response = await _partnerService.FindOrderFilteringPolicyAsync();
        IsBusy = false;

        if (response.IsSuccess)
        {
            _navigationService.NavigateTo(ViewModelType.OrderFiltering, response.Data);
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error!);
        }
    }

    private void ShowPreemptiveAssignment()
    {
        _navigationService.NavigateTo(ViewModelType.PreemptiveAssignment);
    }

    /// <summary>
    /// IsLoading is raised before the confirmation dialog, so both pickup delay commands stay
    /// disabled while the question is open and during the request; declining skips the request and
    /// only clears IsLoading.
    /// </summary>
    private async void SetPickupDelay()
    {
        IsLoading = true;

        // Impossible uses its own text; any other choice inserts the enum's numeric value as the
        // minute count.
        var delayToString = SelectedPickupDelayTime == PickupDelayTime.Impossible ? Resources.delivery_impossible : string.Format(Resources.setPickupDelay_minMinute, (int)SelectedPickupDelayTime);
        if (_alertService.ShowQuestion(string.Format(Resources.setPickupDelay_confirm, delayToString), Resources.setPickupDelay_confirm_title, false))
        {
            var isSuccess = await RequestSetPickupDelayTimeAsync();
            if (isSuccess)
            {
                // Closing the popup first does not reseed the selection, because the setter seeds
                // only when opening, so the next two lines copy the user's choice.
                IsOpenPickupDelay = false;
                CurrentPickupDelayTime = SelectedPickupDelayTime;
                CurrentPickupDelayReason = SelectedPickupDelayReason;
                
                // The reason description is sent to analytics only when delivery is marked
                // impossible; otherwise that argument is null.
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.PickupDelaySet, CurrentPickupDelayTime.ToString(), CurrentPickupDelayTime == PickupDelayTime.Impossible ? CurrentPickupDelayReason.GetLocalizedDescription() : null));
            }
        }

        IsLoading = false;
    }

    /// <summary>
    /// Removes the delay without a confirmation dialog. On success the confirmed state becomes None
    /// and the reason resets to PeakTime; on failure nothing changes.
    /// </summary>
    private async void UnsetPickupDelay()
    {
        IsLoading = true;
        
        var isSuccess = await RequestUnsetPickupDelayTimeAsync();
        if (isSuccess)
        {
            IsOpenPickupDelay = false;
            CurrentPickupDelayTime = PickupDelayTime.None;
            CurrentPickupDelayReason = PickupDelayReason.PeakTime;
        }

        IsLoading = false;
    }

    /// <summary>
    /// Toggles by the current flag: when on, asks to disable; when off, checks the policy before
    /// asking to enable. The flag itself changes only after the server accepts.
    /// </summary>
    private async void ChangeWeatherExtraCharge()
    {
        if (IsEnabledWeatherExtraCharge)
        {
            await DisableWeatherExtraChargeAsync();
        }
        else
        {
            await EnableWeatherExtraChargeAsync();
        }
    }

    /// <summary>
    /// Hotkeys are skipped while a TextBox has focus, so Backspace still edits text there.
    /// </summary>
    private void OnKeyDown(KeyEventArgs obj)
    {
        if (Keyboard.FocusedElement is TextBox)
        {
            return;
        }

        // ‘Backspace’ HotKey as ‘Undo
        // ‘Shift + Backspace’ HotKey as ‘Redo’
        if (obj.Key == Key.Back)
        {
            SendUndoActionToMonitoring((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift ? UndoAction.Redo : UndoAction.Undo);
        }
        else if (obj.Key == Key.F5)
        {
            _navigationService.PageContainerViewModel?.OnRefresh();
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.HotKey_Refresh));
        }
    }

    /// <summary>
    /// Mouse back and forward buttons map to Undo and Redo; if both report pressed, only Undo is
    /// sent.
    /// </summary>
    private void OnMouseDown(MouseEventArgs obj)
    {
        if (obj.XButton1 == MouseButtonState.Pressed)
        {
            SendUndoActionToMonitoring(UndoAction.Undo);
        }
        else if (obj.XButton2 == MouseButtonState.Pressed)
        {
            SendUndoActionToMonitoring(UndoAction.Redo);
        }
    }

    /// <summary>
    /// Called only after a successful notification subscription. Each handler here has a matching
    /// removal in RemovePushEventHandlers; a new event must be added to both.
    /// </summary>
    private void AddPushEventHandlers()
    {
        _notificationService.McashBalanceChanged += OnMcashBalanceChanged;
        _notificationService.PartnerPickupDelayChanged += OnPartnerPickupDelayChanged;
        _notificationService.WeatherExtraChargeSet += OnWeatherExtraChargeSet;
        _notificationService.McashAdjustmentSchedulerCreated += OnMcashAdjustmentSchedulerCreated;
        _notificationService.McashAdjustmentSchedulerConfirmed += OnMcashAdjustmentSchedulerConfirmed;
        _notificationService.OrderFilteringChanged += OnOrderFilteringChanged;
        _notificationService.PaymentDepositUpdated += OnPaymentDepositUpdated;
        _notificationService.PreemptiveAssignmentPolicyChanged += OnPreemptiveAssignmentPolicyChanged;
        _notificationService.PreemptiveAssignmentChanged += OnPreemptiveAssignmentChanged;
        Toast.AddEventHandlers();
    }

    /// <summary>
    /// Runs from Close even when AddPushEventHandlers never ran; for ordinary events, removing a
    /// delegate that was never added has no effect.
    /// </summary>
    private void RemovePushEventHandlers()
    {
        _notificationService.McashBalanceChanged -= OnMcashBalanceChanged;
        _notificationService.PartnerPickupDelayChanged -= OnPartnerPickupDelayChanged;
        _notificationService.WeatherExtraChargeSet -= OnWeatherExtraChargeSet;
        _notificationService.McashAdjustmentSchedulerCreated -= OnMcashAdjustmentSchedulerCreated;
        _notificationService.McashAdjustmentSchedulerConfirmed -= OnMcashAdjustmentSchedulerConfirmed;
        _notificationService.OrderFilteringChanged -= OnOrderFilteringChanged;
        _notificationService.PaymentDepositUpdated -= OnPaymentDepositUpdated;
        _notificationService.PreemptiveAssignmentPolicyChanged -= OnPreemptiveAssignmentPolicyChanged;
        _notificationService.PreemptiveAssignmentChanged -= OnPreemptiveAssignmentChanged;
        Toast.RemoveEventHandlers();
    }

    /// <summary>
    /// Detaches the overload subscription made in InitializeOverloadService.
    /// </summary>
    private void RemoveEventHandlers()
    {
        _overloadService.AwaitingCountChanged -= OverloadService_AwaitingCountChanged;
    }

    /// <summary>
    /// All three registrations use the MainViewModel token, so only messages sent with that token
    /// reach these handlers; UnregisterMessages must use the same token to remove them.
    /// </summary>
    private void RegisterMessages()
    {
        WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(MainViewModel), (r, m) => ReceiveViewModelMessage(m.Type));
        WeakReferenceMessenger.Default.Register<LoadingMessage, string>(this, nameof(MainViewModel), (r, m) => IsLoading = m.IsLoading); 
        WeakReferenceMessenger.Default.Register<MainMenuMessage, string>(this, nameof(MainViewModel), (r, m) => SelectedMainMenu = m.Menu);
    }

    private void UnregisterMessages()
    {
        WeakReferenceMessenger.Default.Unregister<ViewModelMessage, string>(this, nameof(MainViewModel));
        WeakReferenceMessenger.Default.Unregister<LoadingMessage, string>(this, nameof(MainViewModel));
        WeakReferenceMessenger.Default.Unregister<MainMenuMessage, string>(this, nameof(MainViewModel));
    }

    /// <summary>
    /// Only LogOut and AuthError are handled; any other message type is ignored.
    /// </summary>
    private void ReceiveViewModelMessage(ViewModelMessageType message)
    {
        switch (message)
        {
            case ViewModelMessageType.LogOut:
                Logout();
                break;
            case ViewModelMessageType.AuthError:
                AuthError();
                break;
        }
    }

    /// <summary>
    /// Replaces the stored user with the server copy; on failure the old user stays and the API
    /// error is shown without throwing.
    /// </summary>
    private async Task RefreshUserInfoAsync()
    {
        var response = await _partnerService.GetUserAsync();

        if (response.IsSuccess)
        {
            _userSettingsService.User = response.Data!;
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error!);
        }
    }

    /// <summary>
    /// Returns the server balance or null on failure. A failure shows no message and leaves both
    /// displayed amounts unchanged.
    /// </summary>
    private async Task<Mcash?> RefreshMcashAsync()
    {
        var res = await _partnerService.GetMcashAsync();
        if (res.IsSuccess is false)
        {
            return null;
        }

        // Marshalled to the UI thread because this also runs from push event handlers.
        UIThreadHelper.RunOnUIThread(() =>
        {
            McashBalance = res.Data!.McashAmount;
            McashPendingAmount = res.Data!.PendingMcashAmount;
        });

        return res.Data;
    }

    /// <summary>
    /// Returns the server status, or null after showing the API error; callers treat null as not
    /// allowed.
    /// </summary>
    private async Task<McashWithdrawAllowStatus?> GetMcashWithdrawAllowStatusAsync()
    {
        var res = await _partnerService.GetMcashWithdrawalStatusAsync();

        if (res.IsSuccess)
        {
            return res.Data;
        }
        else
        {
            _apiErrorService.ShowMessage(res.Error!);
            return null;
        }
    }

    private void AuthError()
    {
        _alertService.ShowMessage(Resources.invalid_authority, Resources.title_invalid_authority, MessageBoxImage.None, MessageBoxButton.OK, false);
        Logout();
    }

    /// <summary>
    /// Leaving Monitoring sends it a Stop message first; then the matching view is opened and
    /// refreshed.
    /// </summary>
    private void ChangePage(MainMenu menu)
    {
        if (menu != MainMenu.Monitoring)
        {
            WeakReferenceMessenger.Default.Send(ViewModelMessage.Stop, nameof(MonitoringTabViewModel));
        }

        // Menu values not listed here neither navigate nor change the page.
        switch (menu)
        {
            case MainMenu.Monitoring:
                _navigationService.NavigateTo(ViewModelType.Monitoring);
                break;
            case MainMenu.Accounting:
                _navigationService.NavigateTo(ViewModelType.Accounting);
                break;
            case MainMenu.ExtraCharge:
                _navigationService.NavigateTo(ViewModelType.ExtraCharge);
                break;
            case MainMenu.Management:
                _navigationService.NavigateTo(ViewModelType.Management);
                break;
            case MainMenu.Setting:
                _navigationService.NavigateTo(ViewModelType.Setting);
                break;
        }

        RefreshPage(menu);
    }

    /// <summary>
    /// Only Monitoring, ExtraCharge and Setting receive a refresh; Accounting and Management are
    /// opened without one.
    /// </summary>
    private void RefreshPage(MainMenu menu)
    {
        switch (menu)
        {
            case MainMenu.Monitoring:
                WeakReferenceMessenger.Default.Send(ViewModelMessage.Refresh, nameof(MonitoringTabViewModel));
                break;
            case MainMenu.ExtraCharge:
                WeakReferenceMessenger.Default.Send(ViewModelMessage.Refresh, nameof(ExtraChargeViewModel));
                break;
            case MainMenu.Setting:
                WeakReferenceMessenger.Default.Send(ViewModelMessage.Refresh, nameof(SettingViewModel));
                break;
        }
    }

    /// <summary>
    /// Everything runs on the UI thread. Close comes first so no push event or message reaches this
    /// instance during teardown; the login view is opened before the navigation history and single
    /// views are cleared.
    /// </summary>
    private void Logout()
    {
        UIThreadHelper.RunOnUIThread(() => {
            Close();
            _notificationService.Unsubscribe();
            WeakReferenceMessenger.Default.Send(ViewModelMessage.Stop, nameof(MonitoringTabViewModel));

            _authService.Logout();

            _navigationService.NavigateTo(ViewModelType.Login);
            _navigationService.Remove();
            _navigationService.SingleViewsClear();
            _analyticsService.Cleanup();
        });
    }

    /// <summary>
    /// A reason is sent only for Impossible; other delays send null. Returns whether the server
    /// accepted the change.
    /// </summary>
    private async Task<bool> RequestSetPickupDelayTimeAsync()
    {
        var delayReason = SelectedPickupDelayTime != PickupDelayTime.Impossible ? null : (PickupDelayReason?)SelectedPickupDelayReason;

        var response = await _partnerService.SetPickupDelayTimeAsync(SelectedPickupDelayTime, delayReason);

        if (response.IsSuccess is false)
        {
            // Only the disabled error gets a message, formatted with the response data; other
            // failures return false silently.
            if (response.Error?.ErrorCode == ErrorCode.PICKUP_DELAY_TIME_DISABLED)
            {
                _alertService.ShowMessage(string.Format(Resources.setPickupDelay_disabled, response.Data), Resources.setPickupDelay_disabled_title, MessageBoxImage.Information, MessageBoxButton.OK, false);
            }
        }

        return response.IsSuccess;
    }

    /// <summary>
    /// Same error handling as RequestSetPickupDelayTimeAsync, for the unset request.
    /// </summary>
    private async Task<bool> RequestUnsetPickupDelayTimeAsync()
    {
        var response = await _partnerService.UnsetPickupDelayTimeAsync();

        if (response.IsSuccess is false)
        {
            if (response.Error?.ErrorCode == ErrorCode.PICKUP_DELAY_TIME_DISABLED)
            {
                _alertService.ShowMessage(string.Format(Resources.setPickupDelay_disabled, response.Data), Resources.setPickupDelay_disabled_title, MessageBoxImage.Information, MessageBoxButton.OK, false);
            }
        }

        return response.IsSuccess;
    }

    /// <summary>
    /// The question is shown only for a partner manager with popups enabled; the &amp;&amp; chain
    /// stops before the dialog otherwise. Accepting opens the scheduler list for the user's
    /// Partner.
    /// </summary>
    private void NotifyNewMcashAdjustmentScheduler(string message)
    {
        if (_userSettingsService.User.ManagerType == ManagerType.PARTNER
            && _userSettingsService.Preferences.IsUsePopup
            && _alertService.ShowQuestion(message, Resources.mcash_automatic_adjustment_policy_notification, true))
        {
            _navigationService.NavigateTo(ViewModelType.McashAdjustmentSchedulers, _userSettingsService.User.Partner!);
        }
    }

    /// <summary>
    /// Returns the policy, or null when the request fails; both null cases fail
    /// VerifyAllowedWeatherExtraCharge.
    /// </summary>
    private async Task<WeatherExtraChargePolicy?> GetWeatherExtraChargePolicyAsync()
    {
        // A manager without a partner has no policy: treated as not allowed.
        if (_userSettingsService.User.CurrentPartner is null)
        {
            return null;
        }

        var response = await _partnerService.GetWeatherExtraChargePolicyAsync(_userSettingsService.User.CurrentPartner!.Id);

        if (response.IsSuccess)
        {
            return response.Data!;
        }

        return null;
    }

    /// <summary>
    /// A null policy, or Allowed false or null, shows the contact message and returns false.
    /// </summary>
    private bool VerifyAllowedWeatherExtraCharge(WeatherExtraChargePolicy? policy)
    {
        if (policy?.Allowed != true)
        {
            var message = $"{Resources.msg_not_allowed_weather_extra_charge}\n{Resources.msg_contact_vcc}";
            _alertService.ShowMessage(message, Resources.notice, MessageBoxImage.None, MessageBoxButton.OK, false);

            return false;
        }

        return true;
    }

    /// <summary>
    /// The policy is checked before the confirmation so a partner without permission is never
    /// asked. A failed enable request leaves the flag off and shows nothing.
    /// </summary>
    private async Task EnableWeatherExtraChargeAsync()
    {
        var policy = await GetWeatherExtraChargePolicyAsync();

        if (VerifyAllowedWeatherExtraCharge(policy) is false)
        {
            return;
        }

        if (_alertService.ShowQuestion(Resources.alert_enable_weather_extra_charge, Resources.notification, false) is false)
        {
            return;
        }

        var response = await _partnerService.EnableWeatherExtraChargeAsync(_userSettingsService.User.CurrentPartner!.Id);

        if (response.IsSuccess)
        {
            IsEnabledWeatherExtraCharge = true;
            // The enable and disable paths send the same analytics event with different literal
            // action labels.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.WeatherExtraChargeEnabled, action: "적용"));
        }
    }

    /// <summary>
    /// No policy check here: turning the charge off only needs confirmation. A failed request
    /// leaves the flag on.
    /// </summary>
    private async Task DisableWeatherExtraChargeAsync()
    {
        var message = string.Format(Resources.alert_disable_weather_extra_charge);

        if (_alertService.ShowQuestion(message, Resources.notification, false) is false)
        {
            return;
        }

        var response = await _partnerService.DisableWeatherExtraChargeAsync(_userSettingsService.User.CurrentPartner!.Id);

        if (response.IsSuccess)
        {
            IsEnabledWeatherExtraCharge = false;
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.WeatherExtraChargeEnabled, action: "해제"));
        }
    }

    /// <summary>
    /// Non-partner managers and AI dispatch always see the policy as not allowed. When allowed, the
    /// enabled state is fetched as a second request; when not, enabled is forced false without
    /// asking the server.
    /// </summary>
    private async Task InitializePreemptiveAssignment()
    {
        if (ManagerType != ManagerType.PARTNER || IsAiDispatchEnabled)
        {
            IsAllowedPreemptiveAssignmentPolicy = false;
            return;
        }

        IsAllowedPreemptiveAssignmentPolicy = await GetPreemptiveAssignmentPolicyAsync();

        if (IsAllowedPreemptiveAssignmentPolicy is false)
        {
            IsEnabledPreemptiveAssignment = false;
            return;
        }

        IsEnabledPreemptiveAssignment = await GetPreemptiveAssignmentEnabledAsync();
    }

    /// <summary>
    /// A failed request shows the API error and reads as not allowed.
    /// </summary>
    private async Task<bool> GetPreemptiveAssignmentPolicyAsync()
    {
        var response = await _partnerService.GetPreemptiveAssignmentPolicyAsync();

        if (response.IsSuccess)
        {
            return response.Data.Allowed;
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error!);
            return false;
        }
    }

    /// <summary>
    /// A failed request shows the API error and reads as disabled.
    /// </summary>
    private async Task<bool> GetPreemptiveAssignmentEnabledAsync()
    {
        var response = await _partnerService.GetPreemptiveAssignmentAsync();

        if (response.IsSuccess)
        {
            return response.Data.Enabled;
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error!);
            return false;
        }
    }

    /// <summary>
    /// Does nothing when no container view model is present.
    /// </summary>
    private void SendUndoActionToMonitoring(UndoAction action)
    {
        _navigationService.PageContainerViewModel?.OnUndoAction(action);
    }

    private void Close()
    {
        if (_closeResources)
        {
            return;
        }

        UnregisterMessages();
        RemovePushEventHandlers();
        RemoveEventHandlers();

        _closeResources = true;
    }

    /// <summary>
    /// Only a true result prompts the user; false or null is silent, and a failed request shows the
    /// API error.
    /// </summary>
    private async Task CheckNewAdjustmentSchedulerAsync()
    {
        var response = await _paymentService.CheckNewAdjustmentSchedulersAsync();

        if (response.IsSuccess)
        {
            if (response.Data == true)
            {
                NotifyNewMcashAdjustmentScheduler(Resources.alert_adjustment_scheduler_question);
            }
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error!);
        }
    }

    /// <summary>
    /// The sound and the broadcast happen only when the refresh succeeds. The Mcash object is sent
    /// without a token, so recipients registered for Mcash on the default channel receive it.
    /// </summary>
    private async void OnMcashBalanceChanged()
    {
        var mcash = await RefreshMcashAsync();
        if (mcash is not null)
        {
            UIThreadHelper.RunOnUIThread(() => _soundService.PlayMcashSound());
            WeakReferenceMessenger.Default.Send(mcash);
        }
    }

    /// <summary>
    /// Push update of the server delay. Unlike opening the popup, the reason is kept for every
    /// delay value, and None sets the selection to Minute10.
    /// </summary>
    private void OnPartnerPickupDelayChanged(PickupDelayTime pickupDelayTime, PickupDelayReason? pickupDelayReason)
    {
        CurrentPickupDelayTime = pickupDelayTime;
        SelectedPickupDelayTime = pickupDelayTime != PickupDelayTime.None ? pickupDelayTime : PickupDelayTime.Minute10;
        CurrentPickupDelayReason = pickupDelayReason ?? 0;
    }

    private void OnWeatherExtraChargeSet(bool on)
    {
        IsEnabledWeatherExtraCharge = on;
    }

    /// <summary>
    /// REQUESTED and IN_PROGRESS use different prompt texts; other statuses show nothing.
    /// </summary>
    private void OnMcashAdjustmentSchedulerCreated(McashAdjustmentSchedulerMessage message)
    {
        switch (message.Status)
        {
            case McashAdjustmentStatus.REQUESTED:
                NotifyNewMcashAdjustmentScheduler(Resources.mcash_adjustment_requested_guide);
                break;
            case McashAdjustmentStatus.IN_PROGRESS:
                NotifyNewMcashAdjustmentScheduler(Resources.alert_adjustment_scheduler_question);
                break;
        }
    }

    /// <summary>
    /// Statuses other than IN_PROGRESS and DECLINED insert an empty status word into the result
    /// text.
    /// </summary>
    private void OnMcashAdjustmentSchedulerConfirmed(McashAdjustmentSchedulerMessage message)
    {
        var status = string.Empty;
        switch (message.Status)
        {
            case McashAdjustmentStatus.IN_PROGRESS:
                status = Resources.accept;
                break;
            case McashAdjustmentStatus.DECLINED:
                status = Resources.decline;
                break;
        }

        var sb = new StringBuilder()
            .AppendFormat(Resources.mcash_adjustment_acceptance_result, status).AppendLine()
            .AppendLine(Resources.mcash_adjustment_title + " : " + message.SchedulerName)
            .Append(Resources.sender + " : " + message.SenderName);

        _alertService.ShowMessage(sb.ToString(), Resources.mcash_automatic_adjustment_policy, MessageBoxImage.None, MessageBoxButton.OK, true);
    }

    /// <summary>
    /// Marshalled to the UI thread, as the push event may arrive on another thread.
    /// </summary>
    private void OnOrderFilteringChanged(OrderFiltering message)
    {
        UIThreadHelper.RunOnUIThread(() => IsEnabledOrderFiltering = message.IsEnabled);
    }

    /// <summary>
    /// Shown only for a partner manager with popups enabled; a missing user also returns early.
    /// </summary>
    private void OnPaymentDepositUpdated(long deposit)
    {
        if (_userSettingsService.Preferences.IsUsePopup == false || _userSettingsService.User?.ManagerType != ManagerType.PARTNER)
        {
            return;
        }

        var sb = new StringBuilder().AppendLine(Resources.payment_deposit_updated_message).AppendLine().AppendFormat(Resources.payment_deposit_updated_amount_format, deposit)
            .AppendLineIf(() => deposit > 0, $" ({Resources.payment_deposit_limiting_mcash_withdrawals})");

        if (_alertService.ShowQuestion(sb.ToString(), Resources.payment_deposit_updated_notification, true))
        {
            // The task is discarded; ShowMcashTransactionAsync catches and reports its own
            // exceptions.
            _ = ShowMcashTransactionAsync();
        }
    }

    /// <summary>
    /// Takes the new allowed flag from the push payload, then always fetches the enabled state from
    /// the server, whether or not the policy allows it.
    /// </summary>
    private async void OnPreemptiveAssignmentPolicyChanged(PreemptiveAssignmentPolicy policy)
    {
        IsAllowedPreemptiveAssignmentPolicy = policy.Allowed;
        IsEnabledPreemptiveAssignment = await GetPreemptiveAssignmentEnabledAsync();
    }

    private void OnPreemptiveAssignmentChanged(PreemptiveAssignment assignment)
    {
        IsEnabledPreemptiveAssignment = assignment.Enabled;
    }

    /// <summary>
    /// Keeps the badge count in step with the overload service.
    /// </summary>
    private void OverloadService_AwaitingCountChanged(int count)
    {
        OverloadAwaitingCount = count;
    }

    private string _windowTitle;
    private bool _isLoading;
    private ManagerType _managerType;
    private double _mcashBalance;
    private double _mcashPendingAmount;
    private MainMenu _selectedMainMenu;
    private bool _isOpenPickupDelay;
    private PickupDelayTime _selectedPickupDelayTime;
    private PickupDelayReason _selectedPickupDelayReason;
    private PickupDelayTime _currentPickupDelayTime;
    private bool _isEnabledWeatherExtraCharge;
    private bool _isEnabledOrderFiltering;
    private bool _isAllowedPreemptiveAssignmentPolicy;
    private bool _isEnabledPreemptiveAssignment;
    private DateTime? _initialTime;
    private bool _hasPartnerSubmitOrderPermission;
    private bool _hasPartnerToAgentNoticePermission;
    private bool _isAiDispatchEnabled;
    private bool _hasOrderFilteringPermission;
    private bool _hasStoreNoticePermission;
    private bool _hasPickupDelayPermission;
    private int _overloadAwaitingCount;

    private ICommand? _showViewCommand;
    private ICommand? _mcashTransactionCommand;
    private ICommand? _showOrderFilteringCommand;
    private ICommand? _showPreemptiveAssignmentCommand;
    private ICommand? _setPickupDelayCommand;
    private ICommand? _unsetPickupDelayCommand;
    private ICommand? _changeWeatherExtraChargeCommand;
    private ICommand? _keyDownCommand;
    private ICommand? _mouseDownCommand;
    private ICommand? _browseVocCommand;
}
