/*
 * Keeps a map screen of agents and their order counts in step with the server, and lets the user
 * act on orders from that map. A polling module refreshes the agent list every 10 seconds. Each
 * refresh sorts the fetched agents into added, kept and removed, then updates both the bound list
 * and the map script. OnLoaded restores saved filter settings, starts polling and registers
 * messenger handlers; OnClosed removes the polling, saves the settings and unregisters, so the two
 * calls pair up. Incoming messages keyed by the class name request map moves and agent refreshes.
 * Outgoing IdMessages keyed "MonitoringViewModel" and analytics messages report assignments and
 * user actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.ItemTemplate;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel
{
    public class AgentMonitoringViewModel : AssignmentMapViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AgentMonitoringViewModel));

        /// <summary>
        /// Default view of AgentList, so the sort descriptions added in the constructor apply to
        /// every binding that uses that default view.
        /// </summary>
        private readonly ICollectionView _collectionView;
        private readonly IPollingService _pollingService;
        /// <summary>
        /// Created in the constructor, started in OnLoaded, stopped and restarted around each
        /// RefreshAgentList run, and removed from the service in OnClosed.
        /// </summary>
        private readonly IPollingModule _refreshPolling;

        /// <summary>
        /// Saved settings keyed by property name, loaded from user settings in OnLoaded and written
        /// back in OnClosed.
        /// </summary>
        private Dictionary<string, object> _dicPropertyContainer;
        /// <summary>
        /// Entries are resolved with GetType().GetProperty, so each must be the exact name of a
        /// public property on this type.
        /// </summary>
        private List<string> _savePropertyNameList;

        private string _partnerName;
        public string PartnerName
        {
            get => _partnerName;
            set => SetProperty(ref _partnerName, value);
        }

        private bool _isCheckedRejectingOrder;
        public bool IsCheckedRejectingOrder
        {
            get => _isCheckedRejectingOrder;
            set => SetProperty(ref _isCheckedRejectingOrder, value);
        }

        private bool _isEnableOrderMoveToMap;
        public bool IsEnableOrderMoveToMap
        {
            get => _isEnableOrderMoveToMap;
            set
            {
                // SetProperty returns true only when the value really changes, so the analytics
                // event fires once per actual toggle and not on repeated identical sets.
                if (SetProperty(ref _isEnableOrderMoveToMap, value))
                {
                    WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(
                        AnalyticsEvent.Map_OrderMoveToMapToggled,
                        value.ToString()));
                }
            }
        }

        /// <summary>
        /// True for 500 ms after a move to an order, so the map-center change caused by that move
        /// does not clear the pin and addresses just set.
        /// </summary>
        private bool _isMovingToOrder;

        private string _mapPointBaseAddress;
        public string MapPointBaseAddress
        {
            get => _mapPointBaseAddress;
            set => SetProperty(ref _mapPointBaseAddress, value);
        }

        private string _mapPointRoadAddress;
        public string MapPointRoadAddress
        {
            get => _mapPointRoadAddress;
            set => SetProperty(ref _mapPointRoadAddress, value);
        }

        private bool _isTopParent;
        public bool IsTopParent
        {
            get => _isTopParent;
            set => SetProperty(ref _isTopParent, value);
        }

        private string _mapPointBunjiAddress;
        public string MapPointBunjiAddress
        {
            get => _mapPointBunjiAddress;
            set => SetProperty(ref _mapPointBunjiAddress, value);
        }

        private AddressType _pinAddressType;
        public AddressType PinAddressType
        {
            get => _pinAddressType;
            set => SetProperty(ref _pinAddressType, value);
        }

        /// <summary>
        /// Polling interval in seconds.
        /// </summary>
        private readonly double _refreshInterval = 10;
        /// <summary>
        /// Compares only AgentId, so the set operations in RefreshAgentList split agents by
        /// identity and ignore changed counts.
        /// </summary>
        private readonly AgentOrderCountComparer _agentIdComparer = new AgentOrderCountComparer();

        /// <summary>
        /// On-duty agents are always requested; agents rejecting orders are added only while the
        /// checkbox is on, which InitializeProperties makes the default.
        /// </summary>
        protected override List<AgentStatus> AgentStatusOptions
        {
            get
            {
                var statuses = new List<AgentStatus> { AgentStatus.ON_DUTY };
                if (IsCheckedRejectingOrder)
                {
                    statuses.Add(AgentStatus.REJECTING_ORDERS);
                }

                return statuses;
            }
        }

        /// <summary>
        /// Other partners' agents are searched only by non-PARTNER managers whose user has a
        /// current partner id.
        /// </summary>
        protected override bool CanSearchOtherPartners =>
            ManagerType != ManagerType.PARTNER &&
            UserSettingsService.User.CurrentPartner?.Id != null;

        public AgentMonitoringViewModel(
            IOrderService orderService,
            IPartnerService partnerService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService,
            IAlertService alertService,
            IApiErrorService apiErrorService,
            IPollingService pollingService)
            : base(orderService, partnerService, userSettingsService, navigationService, alertService, apiErrorService)
        {
            _pollingService = pollingService;
            // RefreshByPolling runs on each tick once the module is started.
            _refreshPolling = _pollingService.AddPolling(RefreshByPolling);
            _refreshPolling.Interval = TimeSpan.FromSeconds(_refreshInterval);
            // Set through the field rather than the property so that construction does not send a
            // toggle analytics event.
            _isEnableOrderMoveToMap = true;

            PartnerName = UserSettingsService.User.CurrentPartner?.Name;

            _collectionView = CollectionViewSource.GetDefaultView(AgentList);
            // Sorting is applied only outside multi-partner monitoring: OtherPartnerAgent
            // ascending puts false (own agents) before true, then agents are sorted by contact
            // name.
            if (!MultiMonitoringFilter.IsUsedMultiPartnerMonitoring)
            {
                _collectionView.SortDescriptions.Add(
                    new SortDescription(@"Agent.OtherPartnerAgent", ListSortDirection.Ascending));
                _collectionView.SortDescriptions.Add(
                    new SortDescription(@"Agent.Contact.Name", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Design-time constructor with sample values; at runtime it throws, so only the injected
        /// constructor is usable.
        /// </summary>
        public AgentMonitoringViewModel()
        {
            if (IsInDesignMode)
            {
                PartnerName = "샘플센터2";
                AgentName = "홍길동";
                MapPointBaseAddress = "서울 강남구 삼성동 예시빌딩 5층";
                MapPointRoadAddress = "서울 강남구 도로명 주소 ";
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            // Runs as the default, before saved values are applied, and also as the fallback when
            // loading saved values fails.
            IsCheckedRejectingOrder = true;
        }

        protected override void Initialize()
        {
            // The partner marker is added and the map centered only when the current partner has
            // valid coordinates; otherwise the map keeps its own starting position.
            if (UserSettingsService.User.CurrentPartner?.Address?.LatLng?.IsValid == true)
            {
                var latLng = UserSettingsService.User.CurrentPartner.Address.LatLng;
                ScriptExecutor.AddPartner(latLng);
                ScriptExecutor.MoveMapPoint(latLng);
            }
        }

        protected override void OnLoaded()
        {
            // Must run before LoadProperties, which reads the dictionary and name list created
            // here.
            InitializeSaveProperties();
            LoadProperties();
            // Raises a change for the whole list whenever its items change, so bindings on
            // AgentOrderStatusList re-evaluate on in-place edits too.
            this.AgentOrderStatusList.ListChanged += (a, b) =>
            {
                OnPropertyChanged(nameof(AgentOrderStatusList));
            };
            _refreshPolling.Start();

            // Registered with the class-name token, so only messages sent with that token reach
            // these handlers.
            WeakReferenceMessenger.Default.Register<MoveToMapMessage, string>(this, nameof(AgentMonitoringViewModel),
                (r, m) =>
                {
                    OnMoveToMapMassage(m);
                });

            WeakReferenceMessenger.Default.Register<IdMessage, string>(this, nameof(AgentMonitoringViewModel), 
                (r, m) =>
                {
                    OnRefreshAgent(m.Id);
                });
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            // Polling is removed before settings are saved, so no refresh runs during or after the
            // save.
            _pollingService.RemovePolling(_refreshPolling);
            SaveProperties();

            WeakReferenceMessenger.Default.Unregister<MoveToMapMessage, string>(this, nameof(AgentMonitoringViewModel));
            WeakReferenceMessenger.Default.Unregister<IdMessage, string>(this, nameof(AgentMonitoringViewModel));
        }

        /// <summary>
        /// A user-driven map move clears the point pin and its addresses; a move started by
        /// OnMoveToMapMassage is skipped through _isMovingToOrder.
        /// </summary>
        protected override void OnMapCenterChanged()
        {
            if (_isMovingToOrder)
            {
                return;
            }

            ScriptExecutor.ClearPin();
            MapPointBaseAddress = null;
            MapPointBunjiAddress = null;
            MapPointRoadAddress = null;
        }

        /// <summary>
        /// If the message names the agent already selected, its orders are reloaded; otherwise that
        /// agent is selected, or null if it is not in AgentList.
        /// </summary>
        private async void OnRefreshAgent(long? agentId)
        {
            if (this.SelectedAgent?.Agent.AgentId == agentId)
            {
                await RefreshSelectedAgent();
            }
            else
            {
                this.SelectedAgent = this.AgentList.FirstOrDefault(e => e.Agent.AgentId == agentId);
            }
        }

        /// <summary>
        /// Reloads the selected agent's orders through the base class, then sends them to the map;
        /// a null list is sent when no agent is selected.
        /// </summary>
        private async Task RefreshSelectedAgent()
        {
            await UpdateSelectAgentOrderList();
            ScriptExecutor.SetAgentOrders(SelectedAgent?.OrderList);
        }

        /// <summary>
        /// Ignored entirely unless the move-to-map toggle is on and the message carries valid
        /// coordinates.
        /// </summary>
        private void OnMoveToMapMassage(MoveToMapMessage data)
        {
            if (IsEnableOrderMoveToMap && data?.LatLng?.IsValid == true)
            {
                // Set before SetCenterMap so the resulting map-center change does not clear the
                // pin.
                _isMovingToOrder = true;

                ScriptExecutor.ClearPin();
                ScriptExecutor.ClearCurrentOrder();
                ScriptExecutor.ClearOrderPin();
                ScriptExecutor.SetCenterMap(data.LatLng);
                // The order's agent from the current list, or null when the order has no agent or
                // that agent is not listed.
                var agent = AgentList
                    .Where(a => a.Agent.AgentId == data.Order.Agent?.Id)
                    .Select(a => a)
                    .FirstOrDefault();

                // For a delivered or canceled order, the agent stays selected only when the search
                // was by agent name or number; for example, a search by another option for a
                // delivered order leaves no agent selected.
                if (data.Order.Status == OrderStatus.DELIVERED
                    || data.Order.Status == OrderStatus.CANCELED)
                {
                    if (data.PointType != MonitoringSearchOption.AgentName &&
                        data.PointType != MonitoringSearchOption.AgentNumber)
                    {
                        agent = null;
                    }
                }
                else if (data.Order.Agent?.Id == null)
                {
                    // A live order with no agent gets its own order pin, passed with index 0.
                    ScriptExecutor.AddOrderPin(data.Order, 0);
                }

                // When the destination info has expired, a resource text replaces the base
                // address.
                MapPointBaseAddress = data.Order.DestInfoExpired == true ? Resources.expired_customer_info : data.BaseAddress;
                // SelectedAgent is set with IsSelectedAgentMoveMap false and the flag is restored
                // right after, so whatever the base does with that flag on selection is held back
                // for this change only.
                IsSelectedAgentMoveMap = false;
                SelectedAgent = agent;
                IsSelectedAgentMoveMap = true;
                ScriptExecutor.SetPointPin(data.LatLng);
                MapPointRoadAddress = data.RoadAddress;
                MapPointBunjiAddress = data.BunjiAddress;
                PinAddressType = UserSettingsService.Preferences.PinAddressType;

                WeakReferenceMessenger.Default.Send(
                    new AnalyticsSendEventMessage(
                        AnalyticsEvent.Map_OrderMoveToMapReceived,
                        data.PointType.ToString()));

                // After 500 ms the flag is cleared on the captured UI synchronization context, so
                // map-center changes within that window leave the new pin in place.
                Task.Delay(500)
                    .ContinueWith(_ => _isMovingToOrder = false, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Commands are created on first access and cached in the fields below.
        /// </summary>
        public ICommand AgentOrderSelectedCommand => _agentOrderSelectedCommand ??
                                                     (_agentOrderSelectedCommand =
                                                         new RelayCommand<Order>(order =>
                                                         {
                                                             WeakReferenceMessenger.Default.Send(
                                                                 new AnalyticsSendEventMessage(
                                                                     AnalyticsEvent.Map_AgentOrderSelected));
                                                             SelectAgentOrder(order);
                                                         }));

        /// <summary>
        /// CanExecute ignores its parameter and checks SelectedAgentOrder through
        /// CanCancelAssignment.
        /// </summary>
        public ICommand CancelAssignmentOrderCommand => _cancelAssignmentOrderCommand ??
                                                        (_cancelAssignmentOrderCommand =
                                                            new RelayCommand<Order>(
                                                                async order =>
                                                                {
                                                                    WeakReferenceMessenger.Default.Send(
                                                                        new AnalyticsSendEventMessage(
                                                                            AnalyticsEvent.Map_AssignmentCanceled));
                                                                    await CancelAssignmentAsync(order);
                                                                },
                                                                _ => CanCancelAssignment()));

        public ICommand AssignAgentCommand => _assignAgentCommand ?? (_assignAgentCommand =
                                                  new RelayCommand<MultiOrdersAssignmentInfo>(AssignAgent));

        private ICommand _agentOrderSelectedCommand;
        private ICommand _cancelAssignmentOrderCommand;
        private ICommand _assignAgentCommand;

        private void SelectAgentOrder(Order order)
        {
            NavigationService.NavigateTo(ViewModelType.OrderDetail, order.Id);
        }

        /// <summary>
        /// Asks for confirmation with reassigning false, then sets the order back to SUBMITTED.
        /// Success notifies the monitoring view and reloads the selected agent; a failed response
        /// shows the error message and code; IsLoading is cleared in every case.
        /// </summary>
        private async Task CancelAssignmentAsync(Order order)
        {
            var result = await ConfirmOrderReassignmentAsync(order, reassigning: false);
            if (!result)
            {
                return;
            }

            IsLoading = true;

            try
            {
                // A null order id is sent as 0.
                var response = await OrderService.ChangeStatusAsync(order.Id.GetValueOrDefault(), OrderStatus.SUBMITTED);
                if (response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new IdMessage(order.Id), "MonitoringViewModel");
                    await RefreshSelectedAgent();
                }
                else
                {
                    AlertService.ShowMessage(
                        $@"{response.Error?.Message} ({response.Error?.ErrorCode})",
                        Resources.cancel_assign_agent,
                        MessageBoxImage.Exclamation);
                }
            }
            catch (Exception e)
            {
                AlertService.ShowError(e);
                _logger.Error(e);
            }
            finally
            {
                IsLoading = false;
            }
        }
        
        /// <summary>
        /// Runs on the UI dispatcher: agents missing from the fetch are removed first, then the
        /// list is updated with the fetched agents.
        /// </summary>
        private void SetAgents(List<AgentOrderCount> updatedAgents, List<AgentOrderCount> removedAgents)
        {
            UIThreadHelper.CheckInvoke(UIThreadHelper.UIDispatcher, () =>
            {
                removedAgents.ForEach(agent =>
                {
                    var selectedAgent = AgentList.FirstAgentItem(agent);
                    if (selectedAgent != null)
                    {
                        AgentList.Remove(selectedAgent);
                    }
                });

                AgentList.Update(updatedAgents);
            });
        }

        /// <summary>
        /// Map calls run in the order remove, add, update, and each is skipped when its list is
        /// empty.
        /// </summary>
        private void UpdateAgentsToMap(List<AgentOrderCount> removedAgents, List<AgentOrderCount> oldAgents, List<AgentOrderCount> newAgents)
        {
            UIThreadHelper.CheckInvoke(UIThreadHelper.UIDispatcher, () =>
            {
                if (removedAgents.Count > 0)
                {
                    ScriptExecutor.RemoveAgents(removedAgents);
                }

                if (newAgents.Count > 0)
                {
                    ScriptExecutor.AddAgents(newAgents);
                }

                if (oldAgents.Count > 0)
                {
                    ScriptExecutor.UpdateAgents(oldAgents);
                }
            });
        }

        private void InitializeSaveProperties()
        {
            // Falls back to an empty dictionary when nothing has been saved, so LoadProperties
            // then changes no values.
            _dicPropertyContainer = this.LoadData<Dictionary<string, object>>(UserSettingsService) ??
                                    new Dictionary<string, object>();
            _savePropertyNameList = new List<string>
            {
                @"AgentOrderStatusList",
                @"IsCheckedRejectingOrder",
                @"IsTopParent"
            };
        }

        private void LoadProperties()
        {
            try
            {
                foreach (var savePropertyName in _savePropertyNameList)
                {
                    if (_dicPropertyContainer.ContainsKey(savePropertyName))
                    {
                        var value = _dicPropertyContainer[savePropertyName];
                        var prop = GetType().GetProperty(savePropertyName);
                        // AgentOrderStatusList is stored as text and rebuilt as a
                        // BindingList<AgentOrderStatus?>; other entries are set directly through
                        // reflection.
                        if (savePropertyName == "AgentOrderStatusList")
                        {
                            AgentOrderStatusList =
                                UserSettingsService.JsonToInstance<BindingList<AgentOrderStatus?>>(value.ToString());
                        }
                        else
                        {
                            prop.SetValue(this, value, null);
                        }
                    }
                }
            }
            catch
            {
                // Any failure while applying saved values, such as a stored type that does not
                // match the property, falls back to InitializeProperties.
                InitializeProperties();
            }
        }

        /// <summary>
        /// Overwrites only the listed keys with current values read through reflection, keeping any
        /// other entries loaded from settings.
        /// </summary>
        private void SaveProperties()
        {
            foreach (var savePropertyName in _savePropertyNameList)
            {
                var prop = GetType().GetProperty(savePropertyName);
                object value = prop.GetValue(this, null);
                _dicPropertyContainer[savePropertyName] = value;
            }

            SaveData(UserSettingsService, _dicPropertyContainer);
        }

        /// <summary>
        /// Does nothing without an agent or at least one order; two or more orders use the
        /// multi-order flow and exactly one uses the single-order flow.
        /// </summary>
        private void AssignAgent(MultiOrdersAssignmentInfo assignmentInfo)
        {
            if (assignmentInfo?.Agent == null || assignmentInfo.Orders?.Any() != true)
            {
                return;
            }

            if (assignmentInfo.Orders.Count() > 1)
            {
                AssignOrdersToAgent(assignmentInfo.Orders, assignmentInfo.Agent);
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Map_MultiOrdersDropped));
            }
            else
            {
                AssignOrderToAgentAsync(assignmentInfo.Orders.First(), assignmentInfo.Agent);
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Map_OrderDropped));
            }
        }

        /// <summary>
        /// Checks availability and confirms reassignment, then assigns. Assigned notifies the
        /// monitoring view and reloads the selected agent; Canceled changes nothing.
        /// </summary>
        private async Task AssignOrderToAgentAsync(Order order, AgentWithOrderListItem agent)
        {
            try
            {
                var canAssign = await CheckIfAssignsOrderToAgentAsync(order, agent);
                if (!canAssign)
                {
                    // Returning here still runs the finally block, so the agent list is refreshed
                    // even when no assignment was made.
                    return;
                }

                // The target agent is selected before the assignment call.
                IsLoading = true;
                SelectedAgent = agent;

                var result = await AssignAgentToOrderAsync(order, agent);
                switch (result) 
                {
                    case OrderAssignmentResultState.Canceled:
                        break;
                    case OrderAssignmentResultState.Assigned:
                        WeakReferenceMessenger.Default.Send(new IdMessage(order.Id), "MonitoringViewModel");
                        await RefreshSelectedAgent();
                        break;
                }
            }
            catch (Exception e)
            {
                AlertService.ShowMessage(
                    Resources.msg_impossible_assign,
                    Resources.assign_agent);
                AlertService.SendExceptionToGA(e, "Assign agent failed");
                _logger.Error(e);
            }
            finally
            {
                // Cleared before RefreshAgentList starts, because that method returns early while
                // IsLoading is true.
                IsLoading = false;
                await Task.Factory.StartNew(RefreshAgentList);
            }
        }

        /// <summary>
        /// After the availability check and a confirmation that shows the agent's name and the
        /// order count, selects the agent and opens the multi-order assignment view.
        /// </summary>
        private void AssignOrdersToAgent(IEnumerable<Order> orders, AgentWithOrderListItem agent)
        {
            if (!CheckIfAgentIsAvailable(agent))
            {
                return;
            }

            if (!AlertService.ShowQuestion(string.Format(Resources.alert_assgin_agent_multi_order, agent.Agent.Contact.Name, orders.Count()),
                    Resources.assign_agent))
            {
                return;
            }

            SelectedAgent = agent;
            NavigationService.NavigateTo(ViewModelType.MultiOrdersAssignment, orders, agent.Agent);
        }

        /// <summary>
        /// Agent checks come first and may show an alert. A null order is rejected next, and only
        /// orders already ASSIGNED or PICKED_UP need reassignment confirmation.
        /// </summary>
        private async Task<bool> CheckIfAssignsOrderToAgentAsync(Order order, AgentWithOrderListItem agent)
        {
            if (!CheckIfAgentIsAvailable(agent))
            {
                return false;
            }

            if (order == null)
            {
                return false;
            }

            // 이미 주문이 배차되어 접수 또는 픽업한 상태인 경우 재배차 여부 확인창 표시
            if (order.Status == OrderStatus.ASSIGNED || order.Status == OrderStatus.PICKED_UP)
            {
                var result = await ConfirmOrderReassignmentAsync(order, agent.Agent.Contact.Name);
                if (!result)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The result comes from a ConfirmMessage with this class's token. The handler exists only
        /// while NavigateTo runs, so the task completes only if that message is sent before
        /// NavigateTo returns.
        /// </summary>
        private Task<bool> ConfirmOrderReassignmentAsync(Order order, string agentName = null, bool reassigning = true)
        {
            var tcs = new TaskCompletionSource<bool>();
            WeakReferenceMessenger.Default.Register<ConfirmMessage, string>(this, nameof(AgentMonitoringViewModel),
                (r, m) =>
                {
                    tcs.SetResult(m.IsConfirmed);
                });

            NavigationService.NavigateTo(
                ViewModelType.AgentUnassignmentConfirmation, 
                order, 
                agentName,
                reassigning);
            
            WeakReferenceMessenger.Default.Unregister<ConfirmMessage, string>(this, nameof(AgentMonitoringViewModel));
            return tcs.Task;
        }

        /// <summary>
        /// A null agent is rejected silently; another partner's agent and an agent rejecting orders
        /// are rejected with a message.
        /// </summary>
        private bool CheckIfAgentIsAvailable(AgentWithOrderListItem agent)
        {
            if (agent == null)
            {
                return false;
            }

            if (agent.Agent?.OtherPartnerAgent == true)
            {
                AlertService.ShowMessage(
                    Resources.msg_order_can_not_be_assigned_to_other_partner,
                    Resources.assign_agent);
                return false;
            }

            if (agent.Agent.Status == AgentStatus.REJECTING_ORDERS)
            {
                AlertService.ShowMessage(
                    string.Format(Resources.msg_current_agent_status_rejecting_orders, agent.Agent.Contact?.Name),
                    Resources.assign_agent);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Skipped while loading or before the list has any agents, so polling only refreshes a
        /// list that a search has already filled.
        /// </summary>
        private async Task RefreshAgentList()
        {
            if (IsLoading || AgentList.Count == 0)
            {
                return;
            }

            // Admins search the partner they picked; other manager types use the user's current
            // partner, as the first search does.
            var model = ManagerType == ManagerType.ADMIN
                ? SelectedPartner?.Id
                : UserSettingsService.User.CurrentPartner?.Id;

            // With no partner id and no agent name there is nothing to search by.
            if (model == null && string.IsNullOrEmpty(AgentName))
            {
                return;
            }

            try
            {
                // Updates and polling are paused during the fetch and both are restored in
                // finally.
                CanUpdate = false;
                _refreshPolling.Stop();

                var updatedAgents = new List<AgentOrderCount>();

                // Null entries are dropped from the status filter before it is sent.
                var response = await PartnerService.GetAgentsWithOrderCountAsync(
                    model,
                    AgentName,
                    AgentOrderStatusList.Where(v => v.HasValue).Select(v => v.Value).ToList(),
                    AgentStatusOptions,
                    CanSearchOtherPartners,
                    MultiMonitoringFilter.GetSelectedPartnerIds());

                if (response.IsSuccess)
                {
                    // Checked against the list before it is updated: a selected agent that is no
                    // longer listed is deselected.
                    if (!AgentList.Exists(SelectedAgent?.Agent.AgentId))
                    {
                        SelectedAgent = null;
                    }
                    
                    response.Data.ForEach(agent => updatedAgents.Add(agent));
                }
                else
                {
                    return;
                }

                // Example: old agents 1, 2, 3 and fetched 2, 3, 4 give new {4}, modified {2, 3}
                // and removed {1}.
                var oldAgents = AgentList.OrderCounts;
                var newAgents = updatedAgents.Except(oldAgents, _agentIdComparer).ToList();
                var modifiedAgents = updatedAgents.Except(newAgents, _agentIdComparer).ToList();
                // A failed fetch returns before this point, so the list and the map keep their
                // agents.
                var removedAgents = oldAgents.Except(updatedAgents, _agentIdComparer).ToList();

                SetAgents(updatedAgents, removedAgents);
                UpdateAgentsToMap(removedAgents, modifiedAgents, newAgents);
            }
            catch (Exception e)
            {
                AlertService.ShowError(e);
                _logger.Error(e);
            }
            finally
            {
                // CanUpdate and polling are restored whatever the outcome.
                CanUpdate = true;
                _refreshPolling.Start();
            }
        }

        /// <summary>
        /// Design mode always allows cancellation and no selected order never does. PARTNER
        /// managers may cancel unless the order is picked up; others may cancel when the agent's
        /// partner or the monitoring partner is the current partner.
        /// </summary>
        private bool CanCancelAssignment()
        {
            if (IsInDesignMode)
            {
                return true;
            }

            if (SelectedAgentOrder == null)
            {
                return false;
            }

            var currentPartnerId = UserSettingsService.User.CurrentPartner?.Id;
            //대행 배차를 사용하는 경우 주문 팔로업 센터 에이전트 배차 여부에 상관 없이 최초 배차 시도 한 경우 배차를 취소할수 있도록함
            if (ManagerType == ManagerType.PARTNER)
            {
                return SelectedAgentOrder.Status != OrderStatus.PICKED_UP;
            }

            if (SelectedAgentOrder.Agent.PartnerId == currentPartnerId ||
                SelectedAgentOrder.MonitoringPartnerId == currentPartnerId)
            {
                return true;
            }

            //멀티 모니터링인 경우 다른 센터에 배차된 리더를 밀기 위하여 해당 동작 가능하게 변경함
            return MultiMonitoringFilter.MultiPartners?.Any(e =>
                       e.PartnerId == SelectedAgentOrder.Agent.PartnerId ||
                       e.PartnerId ==
                       SelectedAgentOrder.MonitoringPartnerId) == true;
        }

        /// <summary>
        /// Polling callback that refreshes the list and then the selected agent's orders; errors
        /// are shown and logged, and IsLoading is cleared afterwards.
        /// </summary>
        private async void RefreshByPolling()
        {
            try
            {
                await RefreshAgentList();
                await RefreshSelectedAgent();
            }
            catch (Exception e)
            {
                AlertService.ShowError(e);
                _logger.Error(e);
            }
            finally
            {
                IsLoading = false;                
            }
        }

        /// <summary>
        /// Equality and hash are both based only on AgentId, which the Except calls in
        /// RefreshAgentList rely on; two nulls compare equal.
        /// </summary>
        private class AgentOrderCountComparer : IEqualityComparer<AgentOrderCount>
        {
            public bool Equals(AgentOrderCount x, AgentOrderCount y)
            {
                if (x == null && y == null)
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                return x.AgentId == y.AgentId;
            }

            public int GetHashCode(AgentOrderCount obj)
            {
                return obj.AgentId.GetHashCode();
            }
        }
    }
}
