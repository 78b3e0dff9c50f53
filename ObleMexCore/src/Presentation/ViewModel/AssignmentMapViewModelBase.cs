/*
 * Base view model for a map screen that lists agents with their order counts, shows them on an
 * embedded web map, and assigns agents to orders. The map page and its script report readiness
 * separately, through MapLoadedCommand and ScriptHandler.ScriptLoaded. Only when both have fired
 * does InitializeBase load the partner list for admins, or search agents for other managers, and
 * then call the subclass's Initialize. Agent searches fill AgentList and push the agents to
 * ScriptExecutor, and selection flows both ways: the SelectedAgent setter drives the map, while
 * clicks on the map come back through OnMapAgentSelected. Expanding an agent row loads its open
 * orders, and AssignAgentToOrderAsync chains a server check, dialogs, an optional extra charge and
 * the assign call.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Script;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.ItemTemplate;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// Subclasses supply the searched agent statuses, whether other partners may be searched, and
    /// the hooks Initialize, CanAddAgent, OnMapCenterChanged and OnMapAgentSelected.
    /// </summary>
    public abstract class AssignmentMapViewModelBase : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AssignmentMapViewModelBase));
        /// <summary>
        /// The last Expander handled by ExpandedAgent, kept so that it can be collapsed when a
        /// different row is expanded.
        /// </summary>
        private Expander _oldExpander;

        protected readonly IOrderService OrderService;
        protected readonly IPartnerService PartnerService;
        protected readonly IUserSettingsService UserSettingsService;
        protected readonly INavigationService NavigationService;
        protected readonly IAlertService AlertService;
        protected readonly IApiErrorService ApiErrorService;

        /// <summary>
        /// Set to true in the constructor; while false, SearchAgent returns without searching.
        /// </summary>
        protected bool CanUpdate;
        /// <summary>
        /// When true (the default), a new selection through SelectedAgent also selects that agent
        /// on the map; when false, only the order pin is cleared.
        /// </summary>
        protected bool IsSelectedAgentMoveMap = true;

        private bool _isLoading;
        private bool _isMapLoaded;          
        private bool _isScriptLoaded;       
        private ManagerType _managerType;
        private string _agentName;
        private List<Partner> _partnerList;  
        private Partner _selectedPartner;   
        private BindingList<AgentOrderStatus?> _agentOrderStatusList;
        private AgentWithOrderListItem _selectedAgent;
        private bool _isAgentNameVisibleOnMap;
        private Order _selectedAgentOrder;
        private ICommand? _searchAgentCommand;
        private ICommand? _expandedCommand;
        private ICommand? _mapLoadedCommand;
        private ICommand? _scriptErrorOccurredCommand;
        private ICommand? _selectPartnerForAdminCommand;

        /// <summary>
        /// Passed as the agent status option list to every GetAgentsWithOrderCountAsync call in
        /// GetAgentList.
        /// </summary>
        protected abstract List<AgentStatus> AgentStatusOptions { get; }

        /// <summary>
        /// Passed to GetAgentsWithOrderCountAsync to allow or restrict results from partners other
        /// than the searched one.
        /// </summary>
        protected abstract bool CanSearchOtherPartners { get; }

        /// <summary>
        /// Raises the map script's events (loaded, agent selected, center changed); the constructor
        /// attaches the handlers and OnClosed detaches them.
        /// </summary>
        public AssignmentMapScriptHandler ScriptHandler { get; } = new AssignmentMapScriptHandler();

        /// <summary>
        /// Every map update made by this class goes through this executor.
        /// </summary>
        public AssignmentMapScriptExecutor ScriptExecutor { get; } = new AssignmentMapScriptExecutor();

        #region Properties
        /// <summary>
        /// Built once in the constructor, so the map address is fixed for the life of the view
        /// model.
        /// </summary>
        public Uri MapUri { get; }

        public AgentOrderCollection AgentList { get; } = new AgentOrderCollection();

        /// <summary>
        /// Its selected partner ids are sent with every agent search.
        /// </summary>
        public MultiPartnerMonitoringFilter MultiMonitoringFilter { get; }

        public bool IsLoading
        {
            get => _isLoading;

            set
            {
                // Command states are refreshed only when the value really changes;
                // SearchAgentCommand reads IsLoading in its CanExecute.
                if (SetProperty(ref _isLoading, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        public bool IsMapLoaded
        {
            get => _isMapLoaded;

            set
            {
                // Writes the field directly, so no PropertyChanged is raised; only the command
                // CanExecute states are refreshed.
                _isMapLoaded = value;
                CommandHelper.NotifyCanExecuteChanged(this);
            }
        }

        public bool IsScriptLoaded
        {
            get => _isScriptLoaded;

            set
            {
                // As with IsMapLoaded, only the command states are refreshed; InitializeBase reads
                // both flags.
                _isScriptLoaded = value;
                CommandHelper.NotifyCanExecuteChanged(this);
            }
        }

        public ManagerType ManagerType
        {
            get => _managerType;

            set => SetProperty(ref _managerType, value);
        }

        /// <summary>
        /// Derived from ManagerType; admins must name an agent or pick a partner before searching,
        /// and their searches use SelectedPartner instead of the user's current partner.
        /// </summary>
        public bool IsAdmin => ManagerType == ManagerType.ADMIN;
        
        public string AgentName
        {
            get => _agentName;

            set => SetProperty(ref _agentName, value);
        }
        public List<Partner> PartnerList
        {
            get => _partnerList;

            set => SetProperty(ref _partnerList, value);
        }

        public Partner SelectedPartner
        {
            get => _selectedPartner;

            set => SetProperty(ref _selectedPartner, value);
        }

        /// <summary>
        /// The search filter: GetAgentList skips null entries and sends the rest as the order
        /// statuses to match.
        /// </summary>
        public BindingList<AgentOrderStatus?> AgentOrderStatusList
        {
            get => _agentOrderStatusList;

            set => SetProperty(ref _agentOrderStatusList, value);
        }

        public AgentWithOrderListItem SelectedAgent
        {
            get => _selectedAgent;

            set
            {
                // The map and analytics calls run only when the selection actually changes;
                // setting the same item again does nothing.
                if (SetProperty(ref _selectedAgent, value))
                {
                    // Clearing the selection removes both the selected agent and its orders from
                    // the map.
                    if (value == null)
                    {
                        ScriptExecutor.ClearSelectedAgent();
                        ScriptExecutor.ClearAgentOrders();
                    }
                    else
                    {
                        if (IsSelectedAgentMoveMap)
                        {
                            ScriptExecutor.SelectAgent(value.Agent.AgentId);
                        }

                        // The order pin is cleared on every new non-null selection, even when
                        // IsSelectedAgentMoveMap is false and the map is not moved.
                        ScriptExecutor.ClearOrderPin();

                        WeakReferenceMessenger.Default.Send(
                            new AnalyticsSendEventMessage(AnalyticsEvent.Map_AgentSelected));
                    }
                }
            }
        }

        public bool IsAgentNameVisibleOnMap
        {
            get => _isAgentNameVisibleOnMap;

            set
            {
                // On a change the toggle is sent to analytics as "True" or "False" and the map
                // shows or hides agent names; the constructor's false leaves the field unchanged,
                // so it sends nothing.
                if (SetProperty(ref _isAgentNameVisibleOnMap, value))
                {
                    WeakReferenceMessenger.Default.Send(
                        new AnalyticsSendEventMessage(AnalyticsEvent.Map_AgentNameVisibleToggled, value.ToString()));

                    ScriptExecutor.ChangeVisibleAgentNames(IsAgentNameVisibleOnMap);
                }
            }
        }

        public Order SelectedAgentOrder
        {
            get => _selectedAgentOrder;

            set
            {
                // Refreshes command states so that any CanExecute reading the selected order is
                // re-evaluated.
                if (SetProperty(ref _selectedAgentOrder, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }
        #endregion

        #region Command
        public ICommand SearchAgentCommand
        {
            get
            {
                // The analytics event is sent with the raw search text before SearchAgent runs its
                // validation, so it is sent even when validation then stops the search.
                return _searchAgentCommand ??= new RelayCommand(
                    () =>
                    {
                        WeakReferenceMessenger.Default.Send(
                            new AnalyticsSendEventMessage(AnalyticsEvent.Map_AgentSearched, AgentName));

                        SearchAgent();
                    },
                    () => ((!IsLoading && IsScriptLoaded || IsMapLoaded)));
            }
        }

        public ICommand ExpandedCommand
        {
            get
            {
                // The command parameter is expected to be the Expander itself; ExpandedAgent
                // ignores any other object.
                return _expandedCommand ??= new RelayCommand<object>(ExpandedAgent);
            }
        }

        public ICommand MapLoadedCommand
        {
            get
            {
                return _mapLoadedCommand ??= new RelayCommand(
                    () =>
                    {
                        // Marks the map page as loaded; InitializeBase returns early until the
                        // script has also reported loaded.
                        IsMapLoaded = true;

                        InitializeBase();
                    });
            }
        }

        public ICommand ScriptErrorOccurredCommand
        {
            // Script errors are only forwarded to analytics, with the exception's Parameter as
            // text; no alert is shown to the user.
            get =>
                _scriptErrorOccurredCommand ??=
                    new RelayCommand<ScriptException>(HandleScriptErrorOccurred);
        }

        public ICommand SelectPartnerForAdminCommand
        {
            get
            {
                // Opens the admin partner picker; the choice arrives as a message, and
                // SelectPartnerForAdmin then searches with it.
                return _selectPartnerForAdminCommand ??= new RelayCommand(SelectPartnerForAdmin);
            }
        }
        #endregion

        public AssignmentMapViewModelBase(IOrderService orderService,
                                          IPartnerService partnerService,
                                          IUserSettingsService userSettingsService,
                                          INavigationService navigationService,
                                          IAlertService alertService,
                                          IApiErrorService apiErrorService)
        {
            OrderService = orderService;
            PartnerService = partnerService;
            UserSettingsService = userSettingsService;
            NavigationService = navigationService;
            AlertService = alertService;
            ApiErrorService = apiErrorService;

            CanUpdate = true;

            // The manager type is read once here and decides admin or partner behaviour for the
            // life of the view model.
            ManagerType = UserSettingsService.User.ManagerType.Value;
            IsAgentNameVisibleOnMap = false;

            // These handlers keep this instance reachable from ScriptHandler until OnClosed
            // removes them.
            ScriptHandler.ScriptLoaded += ScriptHandler_ScriptLoaded;
            ScriptHandler.AgentSelected += ScriptHandler_AgentSelected;
            ScriptHandler.MapCenterChanged += ScriptHandler_MapCenterChanged;

            // The current timestamp is added as a query value, so each construction produces a
            // different map URL.
            MapUri = new Uri($"{UserSettingsService.MapUrl}?timestamp={DateTime.Now.ConvertToTimestamp()}");
            MultiMonitoringFilter = MethodHelper.CreateMultiPartnerMonitoringFilter(UserSettingsService,
                                                                                    MultiPartnerInitializationMode.FirstSelected);

            // This virtual call runs an override before the derived constructor's body, so an
            // override must not rely on fields that the derived constructor sets.
            InitializeProperties();
        }

        /// <summary>
        /// Designer-only constructor: it fills sample data in design mode and throws
        /// DesignTimeConstructorException otherwise. No services are assigned here.
        /// </summary>
        public AssignmentMapViewModelBase()
        {
            if (IsInDesignMode)
            {
                ManagerType = ManagerType.ADMIN;
                AgentName = "홍길동";
                AgentOrderStatusList = new BindingList<AgentOrderStatus?>(MethodHelper.CreateEnumList<AgentOrderStatus?>()
                                                                                    .Where(e => e != AgentOrderStatus.EMPTY)
                                                                                    .ToList());

                // Eleven sample agents (i from 0 to 10); the agent status cycles through values 0
                // and 1 and the order status through 0 to 5, so the designer shows several states.
                for (var i = 0; i <= 10; i++)
                {
                    AgentList.Add(new AgentWithOrderListItem()
                    {
                        Agent = new AgentOrderCount()
                        {
                            OrderStatus = (AgentOrderStatus)(i % 2),
                            Contact = new Contact()
                            {
                                Name = "김예시",
                                PhoneNumber1 = "01000000000"
                            },
                            Partner = new Partner() { Name = "초코크림빵" + i }
                        },
                        OrderList =
                        [
                            new Order()
                            {
                                MonitoringPartnerName = "파트너 네임 길게길게길게길게길게길게길게길게",
                                SubmittedAt = DateTime.Now,
                                Status = (OrderStatus)(i % 6),
                                OriginLocation = new Location() { CompanyName = "햄버거가게논현점" },
                                DestLocation = new Location() { Address = new OrderAddress() { BunjiAddress = "강남구 논현동 1-1", GuGun = "강남구", EupMyunDong = "논현동" } }
                            },
                            new Order()
                            {
                                MonitoringPartnerName = "파트너 네임 길게길게길게길게길게길게길게길게",
                                SubmittedAt = DateTime.Now,
                                Status = (OrderStatus)(i % 6),
                                OriginLocation = new Location() { Address = new OrderAddress() { BunjiAddress = "주식회사 예시물류" } },
                                DestLocation = new Location() { Address = new OrderAddress() { BunjiAddress = "강남구 대치동 100", GuGun = "강남구", EupMyunDong = "대치동" } }
                            },
                            new Order()
                            {
                                Status = (OrderStatus)(i % 6),
                                OriginLocation = new Location() { CompanyName = "피자가게삼성점" },
                                DestLocation = new Location() { Address = new OrderAddress() { BunjiAddress = "강남구 도곡동 200-1", GuGun = "강남구", EupMyunDong = "도곡동" } },
                                ApplicantOrderChannel = ApplicantOrderChannel.RalvavioExpress
                            }
                        ]
                    });
                }

                // Goes through the SelectedAgent setter, so the sample selection also runs the
                // ScriptExecutor calls and the analytics message.
                SelectedAgent = AgentList[0];
                IsAgentNameVisibleOnMap = true;

                
                PartnerList = new List<Partner>()
                {
                    new Partner(){Name = "A지점"},
                    new Partner(){Name = "B지점"},
                    new Partner(){Name = "C지점"},
                };

                SelectedPartner = PartnerList[0];
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// Called by InitializeBase once both the map and the script are ready. For non-admins
        /// SearchAgent is async void, so Initialize can run before that search has finished.
        /// </summary>
        protected abstract void Initialize();

        protected virtual void OnMapCenterChanged()
        {

        }

        /// <summary>
        /// The id comes from the script as a string and is parsed with long.Parse, which throws on
        /// non-numeric text. An id with no match in AgentList leaves the current selection
        /// unchanged; a match goes through the SelectedAgent setter, so the map and analytics calls
        /// run.
        /// </summary>
        protected virtual void OnMapAgentSelected(string id)
        {
            var findItem = AgentList.Where(a => a.Agent.AgentId == long.Parse(id))
                                    .Select(a => a)
                                    .FirstOrDefault();

            if (findItem != null)
            {
                SelectedAgent = findItem;
            }
        }

        /// <summary>
        /// Default filter for GetAgentList: every returned agent is added to AgentList.
        /// </summary>
        protected virtual bool CanAddAgent(long? agentId)
        {
            return true;
        }

        protected virtual void InitializeProperties()
        {
            // EMPTY and ASSIGNABLE (shown only by the assignment screen) are not offered as
            // filters, so the status list holds every status except those.
            AgentOrderStatusList = new BindingList<AgentOrderStatus?>(
                MethodHelper.CreateEnumList<AgentOrderStatus?>()
                            .Where(e => e != AgentOrderStatus.EMPTY && e != AgentOrderStatus.ASSIGNABLE)
                            .ToList());

            // With AgentName null, an admin must pick a partner before ValidationSearchCondition
            // lets a search run.
            AgentName = null;
        }

        /// <summary>
        /// Runs synchronously; InitializeBase wraps it in IsLoading for admins.
        /// </summary>
        protected void UpdatePartnerList()
        {
            PartnerList = MethodHelper.CreatePartnerList();
        }

        protected virtual async Task InitializeAgentsAsync()
        {
            // The map's agents and orders are cleared before the new list arrives, so a failed
            // search leaves the map empty rather than stale.
            ScriptExecutor.ClearAgents();
            ScriptExecutor.ClearAgentOrders();

            await GetAgentList();
        }

        /// <summary>
        /// 이 메서드는 선택된 에이전트를 강제로 변경하는 등의 특수한 경우에서만 사용되어야 하며,
        /// 일반적인 에이전트 선택은 UI 컨트롤을 통해 이루어져야 합니다.
        /// </summary>
        protected void SetSelectedAgent(AgentWithOrderListItem agent)
        {
            // Writes the field only: no PropertyChanged, no map selection, no order pin change and
            // no analytics event.
            _selectedAgent = agent;
        }

        /// <summary>
        /// Flow: server check, then a dialog or a question, then the extra-charge permission check,
        /// then the confirmation screen, then the assign call. Example: for an order with no agent
        /// whose check result is Assignable, the confirmation screen opens; if it returns null the
        /// method returns Canceled without calling the server, otherwise its amount and reason go
        /// to AssignAgentAsync.
        /// </summary>
        protected async Task<OrderAssignmentResultState> AssignAgentToOrderAsync(Order order, AgentWithOrderListItem agent)
        {
            var orderInfo = MethodHelper.GetOrderAlertInfo(order);
            var checkResult = await CheckOrderAssignmentAsync(order, agent.Agent);

            if (!ShowOrderAssignmentCheckResult(checkResult, orderInfo))
            {
                return OrderAssignmentResultState.Canceled;
            }

            PartnerExtraCharge? extraCharge = null;
            var forceExtraChargePermitted = await CheckIfUserAddsExtraChargeToOrderAsync(order.Id!.Value,
                                                                                         agent.Agent.Partner.Id!.Value);

            // The confirmation screen is skipped when no forced extra charge is allowed and the
            // order already has an agent or the check needed a question; the assign then goes
            // ahead with no extra charge.
            if (forceExtraChargePermitted ||
                checkResult.State == OrderAssignmentCheckResultState.Assignable && order.Agent == null)
            {
                extraCharge = await ConfirmOrderAssignmentAsync(order, agent.Agent.Contact.Name, forceExtraChargePermitted);

                // A null result from the confirmation screen means no extra charge was returned,
                // and the assignment is cancelled.
                if (extraCharge == null)
                {
                    return OrderAssignmentResultState.Canceled;
                }
            }

            // When no confirmation was shown, extraCharge is null, so both the amount and the
            // reason are sent as null.
            var assignResult = await AssignAgentAsync(order, agent, extraCharge?.Amount, reason: extraCharge?.Reason);

            if (assignResult.State != OrderAssignmentResultState.Assigned)
            {
                // Only non-Assigned results are reported; the order's alert info is appended to
                // the message.
                AlertService.ShowMessage(assignResult.Message + orderInfo, assignResult.Title);
            }

            return assignResult.State;
        }

        /// <summary>
        /// 오더 상태 변경 사항을 반영합니다.
        /// 이를 통해 오더 목록을 사전에 갱신함으로써, 추가 상태 변경이 필요한 동작에서 이전 오더 상태 정보를 참조하는 문제를 방지합니다.
        /// </summary>
        protected async Task UpdateSelectAgentOrderList()
        {
            // Without a selected agent there is nothing to refresh, so no request is made.
            if (SelectedAgent == null)
            {
                return;
            }

            // The size of int.MaxValue fetches every assigned and picked-up order of the agent in
            // a single page.
            var filter = new OrderFilter()
            {
                AgentId = SelectedAgent.Agent.AgentId,
                Statuses = new List<OrderStatus>() { OrderStatus.ASSIGNED, OrderStatus.PICKED_UP },
                Page = 0,
                Size = int.MaxValue,
            };

            var result = await OrderService.FindOrdersAsync(filter);
            if (result.IsSuccess)
            {
                // The list is replaced on the UI thread; SelectedAgent is checked again because it
                // may have been cleared while the request was awaited.
                UIThreadHelper.UIDispatcher.Invoke(new Action(() =>
                {
                    if (SelectedAgent != null)
                    {
                        var selectedOrderId = SelectedAgentOrder?.Id;
                        SelectedAgent!.OrderList = result.Data.Items?.ToList();
                        // The previously selected order is kept by Id. Example: if order 42 was
                        // selected and is still in the new list, it stays selected; if it was
                        // delivered and dropped out, the selection becomes null.
                        SelectedAgentOrder = SelectedAgent!.OrderList?.FirstOrDefault(e => e.Id == selectedOrderId);
                    }
                }));
            }
            else
            {
                ApiErrorService.ShowMessage(result.Error);
            }
        }

        /// <summary>
        /// Returns null when agentId is null or the request fails; the failure is also shown
        /// through ApiErrorService.
        /// </summary>
        protected async Task<OrderCount?> GetAgentOrderCount(long? agentId)
        {
            if (agentId == null) return null;

            // Only the counts are needed, so the page size is 1 and the returned items are
            // ignored.
            var filter = new OrderFilter()
            {
                AgentId = agentId,
                Statuses = new List<OrderStatus>() { OrderStatus.ASSIGNED, OrderStatus.PICKED_UP },
                Page = 0,
                Size = 1,
            };
            var result = await OrderService.FindOrdersAsync(filter);

            if (result.IsSuccess)
            {
                OrderCount count = new OrderCount();
                // Each count the server leaves out, or a missing OrderCount block, becomes 0.
                count.AssignedOrdersCount = result.Data.OrderCount?.AssignedOrdersCount ?? 0;
                count.AwaitingOrdersCount = result.Data.OrderCount?.AwaitingOrdersCount ?? 0;
                count.CanceledOrdersCount = result.Data.OrderCount?.CanceledOrdersCount ?? 0;
                count.DeliveredOrdersCount = result.Data.OrderCount?.DeliveredOrdersCount ?? 0;
                count.PickedUpOrdersCount = result.Data.OrderCount?.PickedUpOrdersCount ?? 0;
                count.SubmittedOrdersCount = result.Data.OrderCount?.SubmittedOrdersCount ?? 0;

                return count;
            }
            else
            {
                ApiErrorService.ShowMessage(result.Error);
            }

            return null;
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            // Detaches the handlers attached in the constructor, so the script handler no longer
            // calls into this instance.
            ScriptHandler.ScriptLoaded -= ScriptHandler_ScriptLoaded;
            ScriptHandler.AgentSelected -= ScriptHandler_AgentSelected;
            ScriptHandler.MapCenterChanged -= ScriptHandler_MapCenterChanged;
        }

        /// <summary>
        /// Called from both MapLoadedCommand and ScriptHandler_ScriptLoaded; whichever of the two
        /// arrives second passes this check and runs the initialization.
        /// </summary>
        private void InitializeBase()
        {
            // 지도 및 스크립트 동시 로딩
            if (!IsScriptLoaded || !IsMapLoaded)
            {
                return;
            }

            // Admins only get the partner list here and search later, after choosing a partner;
            // other managers search their own partner's agents at once.
            if (ManagerType == ManagerType.ADMIN)
            {
                try
                {
                    IsLoading = true;
                    UpdatePartnerList();
                }
                catch { }
                finally
                {
                    IsLoading = false;
                }
            }
            else
            {
                // 소속의 에이전트는 바로 조회
                SearchAgent();
            }

            //// 스크립트 및 UI 초기화
            Initialize();
        }

        /// <summary>
        /// async void, so callers cannot await it. Any exception from the search is shown and
        /// logged here, and IsLoading is always reset at the end.
        /// </summary>
        private async void SearchAgent()
        {
            if (!CanUpdate || !ValidationSearchCondition())
            {
                return;
            }

            try
            {
                IsLoading = true;

                //// 에이전트 조회
                await InitializeAgentsAsync();
            }
            catch (Exception ex)
            {
                AlertService.ShowError(ex);
                _logger.Error(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Loads an agent's orders when its row is expanded; collapsing a row loads nothing.
        /// </summary>
        private async void ExpandedAgent(object obj)
        {
            if (obj is not Expander expander)
            {
                return;
            }

            // The expander stays disabled until loading finishes, which blocks toggling it again
            // mid-request.
            expander.IsEnabled = false;

            //// 이전 확장된 목록 초기화
            if (_oldExpander != null && _oldExpander != expander)
            {
                // Collapsing the old row raises its own Expanded change; that call then finds
                // IsExpanded false and only toggles IsEnabled.
                _oldExpander.IsExpanded = false;
            }
            _oldExpander = expander;

            if (expander.IsExpanded)
            {
                try
                {
                    // The agent is taken from the expander's DataContext and written to the field,
                    // not the property, so expanding a row does not move the map or send
                    // analytics; the loaded orders are then sent to the map script.
                    IsLoading = true;

                    //// 배정 주문 목록 및 상세 초기화
                    _selectedAgent = (expander.DataContext as AgentWithOrderListItem)!;

                    // 에이전트의 배정 목록 조회
                    await UpdateSelectAgentOrderList();

                    // 추가된 에이전트의 배정 목록을 주문 스크립트에 추가
                    ScriptExecutor.SetAgentOrders(SelectedAgent?.OrderList);
                }
                catch (Exception ex)
                {
                    AlertService.ShowError(ex);
                    _logger.Error(ex);
                }
                finally
                {
                    IsLoading = false;
                }
            }

            expander.IsEnabled = true;
        }

        private async Task GetAgentList()
        {
            // Admins search by the chosen partner, all others by their current partner; either may
            // be null.
            var partnerId = ((ManagerType == ManagerType.ADMIN) ? SelectedPartner?.Id : UserSettingsService.User.CurrentPartner?.Id);

            // Null entries are dropped before the nullable statuses are cast to the plain enum.
            var searchStatusList = AgentOrderStatusList.Where(v => v != null)
                                                       .Select(x => (AgentOrderStatus)x!)
                                                       .ToList();

            var agentList = await PartnerService.GetAgentsWithOrderCountAsync(partnerId, AgentName, searchStatusList,
                                                                              AgentStatusOptions, CanSearchOtherPartners,
                                                                              MultiMonitoringFilter.GetSelectedPartnerIds());

            if (agentList.IsSuccess)
            {
                // AgentList is cleared only on success; on failure the old rows stay while the map
                // agents were already cleared in InitializeAgentsAsync.
                AgentList.Clear();

                //// 에이전트 목록 갱신
                foreach (var agent in agentList.Data!)
                {
                    // AgentList gets only the agents CanAddAgent accepts, but
                    // ScriptExecutor.AddAgents below receives every returned agent.
                    if (CanAddAgent(agent.AgentId))
                    {
                        var item = new AgentWithOrderListItem()
                        {
                            Agent = agent,
                        };

                        AgentList.Add(item);
                    }
                }

                // 맵 에이전트 목록 변경
                ScriptExecutor.AddAgents(agentList.Data!);

                // 에이전트 이름 변경
                ScriptExecutor.ChangeVisibleAgentNames(IsAgentNameVisibleOnMap);
            }

            // Called whether or not the request succeeded, with agentList.Error passed as is.
            ApiErrorService.ShowMessage(agentList.Error);
        }

        private bool ValidationSearchCondition()
        {
            // An admin must give either an agent name or a partner; a partner manager always
            // passes.
            if (ManagerType == ManagerType.ADMIN &&
                string.IsNullOrWhiteSpace(AgentName) &&
                SelectedPartner == null)
            {
                AlertService.ShowMessage(Resources.msg_select_agent_name_affiliation, Resources.search_agent);
                return false;
            }

            return true;
        }

        private bool ShowOrderAssignmentCheckResult(OrderAssignmentCheckResult result, string? additionalInfo)
        {
            // Unassignable shows the message with the order info and stops; ConfirmationRequired
            // returns the user's answer; any other state continues.
            if (result.State == OrderAssignmentCheckResultState.Unassignable)
            {
                AlertService.ShowMessage(result.Message + additionalInfo, result.Title);

                return false;
            }

            if (result.State == OrderAssignmentCheckResultState.ConfirmationRequired)
            {
                return AlertService.ShowQuestion(result.Message, result.Title);
            }

            return true;
        }

        private async Task<OrderAssignmentCheckResult> CheckOrderAssignmentAsync(Order order, AgentOrderCount agent)
        {
            // The status response's Data and Error are both passed to OrderAssignmentHelper, which
            // builds the check result from them.
            var statusResponse = await OrderService.GetOrderStatusForAssignAsync(order.Id, agent.AgentId);

            return OrderAssignmentHelper.GetOrderAssignmentCheckResult(order,
                                                                       agent,
                                                                       statusResponse.Data!,
                                                                       UserSettingsService.User.CurrentPartner?.Name,
                                                                       statusResponse.Error);
        }

        private async Task<OrderAssignmentResult> AssignAgentAsync(Order order,
                                                                   AgentWithOrderListItem agent,
                                                                   long? extraChargeAmount,
                                                                   ForceAssignExtraChargeReason? reason)
        {
            // Order.Id and Agent.AgentId must be set, since .Value throws on null; the reason enum
            // is sent as its EnumMember text.
            var assignResponse = await OrderService.AssignAgentAsync(order.Id!.Value,
                                                                     agent.Agent.AgentId!.Value,
                                                                     extraCharge: extraChargeAmount,
                                                                     extraChargeReason: reason?.ToEnumMember());

            if (assignResponse.IsSuccess)
            {
                return new OrderAssignmentResult(OrderAssignmentResultState.Assigned);
            }

            // With an error, OrderAssignmentHelper builds the message from the error, the order
            // status, the partner and the agent's name; without one, a Failed result carries no
            // message.
            if (assignResponse.Error != null)
            {
                var message = OrderAssignmentHelper.GetOrderAssignmentErrorMessage(assignResponse.Error,
                                                                                   assignResponse.Data?.Status,
                                                                                   UserSettingsService.User.CurrentPartner?.Name,
                                                                                   agent.Agent.Contact?.Name);

                return new OrderAssignmentResult(OrderAssignmentResultState.Failed, message, Resources.can_not_assign);
            }

            return new OrderAssignmentResult(OrderAssignmentResultState.Failed);
        }

        private Task<PartnerExtraCharge?> ConfirmOrderAssignmentAsync(Order order,
                                                                      string? agentName,
                                                                      bool chargeable)
        {
            // Bridges the confirmation screen's PartnerExtraChargeMessage to a task.
            var tcs = new TaskCompletionSource<PartnerExtraCharge?>();

            // The handler is registered under this class's name as the token, so only messages
            // sent with that token complete the task.
            WeakReferenceMessenger.Default.Register<PartnerExtraChargeMessage, string>(this, nameof(AssignmentMapViewModelBase),
                                                (r, m) =>
                                                {
                                                    tcs.SetResult(m.ExtraCharge);
                                                });

            NavigationService.NavigateTo(ViewModelType.AgentAssignmentConfirmation, order, agentName, chargeable);

            // The handler is removed right after NavigateTo returns, so the task completes only if
            // the message arrives while NavigateTo is still running.
            WeakReferenceMessenger.Default.Unregister<PartnerExtraChargeMessage, string>(this, nameof(AssignmentMapViewModelBase));

            return tcs.Task;
        }

        /// <summary>
        /// True only when the server allows adding an extra charge for this order.
        /// </summary>
        private async Task<bool> CheckIfUserAddsExtraChargeToOrderAsync(long orderId, long agentPartnerId)
        {
            var user = UserSettingsService.User;

            // No server call is made unless the user's permission flag is not false and the user's
            // current partner is the agent's partner.
            if (user?.HasExtraChargePermission == false ||
                user.CurrentPartner == null ||
                user.CurrentPartner.Id != agentPartnerId)
            {
                return false;
            }

            // The permission is taken from whether the request succeeded; the response body is not
            // read.
            var permittedResponse = await PartnerService.GetCheckAddibleExtraChargeAsync(user.CurrentPartner.Id.Value,
                                                                                         orderId);
            return permittedResponse.IsSuccess;
        }

        private void ScriptHandler_ScriptLoaded(object? sender, EventArgs e)
        {
            // Counterpart of MapLoadedCommand; see InitializeBase for the two-flag check.
            IsScriptLoaded = true;

            InitializeBase();
        }

        private void ScriptHandler_MapCenterChanged(object? sender, EventArgs e)
        {
            OnMapCenterChanged();
        }

        private void ScriptHandler_AgentSelected(object? sender, string agentId)
        {
            // Forwards the script's agent id string to the overridable hook.
            OnMapAgentSelected(agentId);
        }

        private void HandleScriptErrorOccurred(ScriptException? exception)
        {
            AlertService.SendExceptionToGA(exception, exception.Parameter?.ToString());
        }

        private void SelectPartnerForAdmin()
        {
            // Same register, navigate, unregister pattern as ConfirmOrderAssignmentAsync: a
            // Partner sent with this token while the picker is open sets SelectedPartner and
            // starts a search.
            WeakReferenceMessenger.Default.Register<Partner, string>(this, nameof(AssignmentMapViewModelBase),
                                           (r, partner) =>
                                           {
                                               SelectedPartner = partner;
                                               SearchAgent();
                                           });

            NavigationService.NavigateTo(ViewModelType.PartnerSelectionForAdmin);

            // After this line, a partner sent later is no longer handled.
            WeakReferenceMessenger.Default.Unregister<Partner, string>(this, nameof(AssignmentMapViewModelBase));
        }
    }
}
