/*
 * Map-based popup for assigning an on-duty agent to one order. It builds on
 * AssignmentMapViewModelBase, whose services, script executor, agent loading and assignment call
 * it uses. SetParameters receives the order and derives AgentOrderStatus from whether the order
 * already has an agent. After an assignment, Navigate picks the next step: nothing on cancel, or
 * closing the popup and switching the main screen to monitoring when the agent was assigned and
 * picked up. Any other result reloads the order and the agent list in place. The map shows the
 * order's origin and, when known, its assigned agent.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.ItemTemplate;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class OrderAssignmentViewModel : AssignmentMapViewModelBase
    {
        #region Logger

        private static readonly ILog _logger = LogManager.GetLogger(typeof(OrderAssignmentViewModel));

        #endregion

        #region Properties

        private Order _order;
        public Order Order
        {
            get => _order;
            set
            {
                // Raises can-execute on each change, so MoveToAssignedAgentCommand is enabled only
                // while the current order has an agent.
                if (SetProperty(ref _order, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        private AgentOrderStatus _agentOrderStatus;
        public AgentOrderStatus AgentOrderStatus
        {
            get => _agentOrderStatus;
            set => SetProperty(ref _agentOrderStatus, value);
        }

        /// <summary>
        /// Limits the agent options to ON_DUTY; a new list is built on every read.
        /// </summary>
        protected override List<AgentStatus> AgentStatusOptions => new List<AgentStatus>
        {
            AgentStatus.ON_DUTY,
        };

        protected override bool CanSearchOtherPartners => false;

        #endregion

        #region Commands

        private ICommand _assignAgentCommand;
        /// <summary>
        /// AssignAgent returns immediately for a null item.
        /// </summary>
        public ICommand AssignAgentCommand => _assignAgentCommand ?? (_assignAgentCommand = new RelayCommand<AgentWithOrderListItem>(AssignAgent));

        private ICommand _moveToAssignedAgentCommand;
        public ICommand MoveToAssignedAgentCommand => _moveToAssignedAgentCommand ?? (_moveToAssignedAgentCommand = new RelayCommand(MoveToAssignedAgent, () => Order?.Agent != null));

        #endregion

        public OrderAssignmentViewModel(IOrderService orderService, IPartnerService partnerService, IUserSettingsService userSettingsService,
            INavigationService navigationService, IAlertService alertService, IApiErrorService apiErrorService) :
            base(orderService, partnerService, userSettingsService, navigationService, alertService, apiErrorService)
        {
        }

        /// <summary>
        /// Designer-only constructor that fills an ASSIGNED sample order with an agent; at run time
        /// it throws DesignTimeConstructorException.
        /// </summary>
        public OrderAssignmentViewModel()
        {
            if (IsInDesignMode)
            {
                AgentOrderStatus = AgentOrderStatus.ON_ORDER;
                Order = new Order
                {
                    Status = OrderStatus.ASSIGNED,
                    SubmittedAt = DateTime.Now,
                    BaseCharge = 1000,
                    MarginFee = 100,
                    AgentFee = 3900,
                    ExtraCharge = 1500,
                    ExpenseFee = 1500,
                    Distance = 15.091234567,
                    BillingAmount = 8000,
                    ApplicantOrderChannel = ApplicantOrderChannel.RalvavioExpress,
                    OriginLocation = new Location
                    {
                        CompanyName = "초코빵거래처음식",
                        Contact = new Contact
                        {
                            PhoneNumber1 = "0200000000"
                        },
                        Address = new OrderAddress
                        {
                            BaseAddress = "서울특별시 예시구 예시로 100 예시빌딩 1층 서울특별시 예시구 예시로 100 예시빌딩 1층",
                            BunjiAddress = "서울특별시 예시구 예시동 100 예시빌딩 1층",
                            RoadAddress = "서울특별시 예시구 예시동 100 예시빌딩 1층"
                        },
                    },
                    DestLocation = new Location
                    {
                        CompanyName = "초코빵고객",
                        Contact = new Contact
                        {
                            Name = "도착지이름도착지이름",
                            PhoneNumber1 = "0200000000"
                        },
                        Address = new OrderAddress
                        {
                            BaseAddress = "서울특별시 예시구 예시로 100 예시빌딩 1층 서울특별시 예시구 예시로 100 예시빌딩 1층",
                            BunjiAddress = "서울특별시 예시구 예시동 100 예시빌딩 1층",
                            RoadAddress = "서울특별시 예시구 예시동 100 예시빌딩 1층"
                        },
                    },
                    Agent = new AssignedAgent
                    {
                        Name = "최기사",
                        Contact = new Contact { PhoneNumber1 = "01012345678" },
                        PartnerName = "예시지점",
                    },
                    DisplayDeliveryType = DisplayDeliveryType.RalvavioExpress,
                };
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            // Only an Order as first argument is accepted. Anything else leaves Order null, so the
            // order-specific map steps add nothing.
            if (parameters?.Length > 0 && parameters[0] is Order order)
            {
                Order = parameters[0] as Order;
                UpdateAgentOrderStatus();
            }
        }

        /// <summary>
        /// Runs as an async void command handler. The agent is marked selected before the await.
        /// Navigate is not awaited, so IsLoading is cleared as soon as Navigate reaches its first
        /// await, before its reload finishes.
        /// </summary>
        private async void AssignAgent(AgentWithOrderListItem agent)
        {
            if (agent == null) return;

            SetSelectedAgent(agent);

            IsLoading = true;

            var result = await AssignAgentToOrderAsync(Order, agent);

            Navigate(result);

            IsLoading = false;
        }

        private void MoveToAssignedAgent()
        {
            // Does nothing when the agent has no coordinates or they are not valid.
            if (Order.Agent?.LatLng?.IsValid == true)
            {
                ScriptExecutor.MoveMapPoint(Order.Agent.LatLng);
            }
        }

        /// <summary>
        /// Canceled returns immediately. AssignedAndPickedUp closes the popup, then sends
        /// MainMenuMessage.Monitoring to the main view model and the order id to the monitoring
        /// view model.
        /// </summary>
        private async void Navigate(OrderAssignmentResultState result)
        {
            if (result == OrderAssignmentResultState.Canceled)
            {
                return;
            }

            if (result == OrderAssignmentResultState.AssignedAndPickedUp)
            {
                NavigationService.Remove(this);

                WeakReferenceMessenger.Default.Send(MainMenuMessage.Monitoring, "MainViewModel");

                WeakReferenceMessenger.Default.Send(new IdMessage(_order?.Id), "MonitoringViewModel");

                return;
            }

            try
            {
                // The order is reloaded first, so that InitializeAgentsAsync and its
                // AddAssignedAgentToMap call see the newly assigned agent. Any exception from
                // either step is shown and logged.
                await UpdateOrderAsync();
                await InitializeAgentsAsync();
            }
            catch (Exception e)
            {
                AlertService.ShowError(e);
                _logger.Error(e);
            }
        }

        /// <summary>
        /// On success Order is replaced, which re-raises can-execute, and AgentOrderStatus is
        /// recomputed. On failure the API error is shown and the old order is kept. An order
        /// without an id is not reloaded.
        /// </summary>
        private async Task UpdateOrderAsync()
        {
            if (Order?.Id != null)
            {
                var response = await OrderService.GetOrderDetailAsync(Order.Id.Value);
                if (response.IsSuccess)
                {
                    Order = response.Data;

                    UpdateAgentOrderStatus();

                    return;
                }
                ApiErrorService.ShowMessage(response.Error);
            }
        }

        /// <summary>
        /// The order origin is placed first, which also centres the map on it, and then the
        /// assigned agent is added.
        /// </summary>
        protected override void Initialize()
        {
            AddCurrentOrderToMap();
            AddAssignedAgentToMap();
        }

        /// <summary>
        /// CanAddAgent returns false for the assigned agent's id, so after the base reload this
        /// override adds that agent itself with ASSIGNED status and its order count.
        /// </summary>
        protected override async Task InitializeAgentsAsync()
        {
            await base.InitializeAgentsAsync();

            AddAssignedAgentToMap();
        }

        private void UpdateAgentOrderStatus()
        {
            if (Order == null)
            {
                return;
            }

            // ON_ORDER when any agent is attached to the order, otherwise ASSIGNABLE.
            AgentOrderStatus = Order.Agent != null ? AgentOrderStatus.ON_ORDER : AgentOrderStatus.ASSIGNABLE;
        }

        protected override bool CanAddAgent(long? agentId)
        {
            // Returns false only for the assigned agent's id. With no agent the left side is null,
            // so only a null agentId returns false.
            return Order?.Agent?.Id != agentId;
        }

        protected override void OnMapAgentSelected(string id)
        {
            base.OnMapAgentSelected(id);
            // The map reports the selected id as a string, so the agent's id is converted to text
            // for the comparison. Selecting the assigned agent also centres the map on that agent.
            if (Order.Agent?.Id?.ToString() == id)
            {
                MoveToAssignedAgent();
            }
        }

        #region KakaoMap

        private void AddCurrentOrderToMap()
        {
            if (Order?.OriginLocation?.Address?.LatLng?.IsValid == true)
            {
                ScriptExecutor.AddCurrentOrder(Order, 0);

                ScriptExecutor.MoveMapPoint(Order.OriginLocation.Address.LatLng);
            }
        }

        /// <summary>
        /// Runs as async void, so the marker appears only after the agent's order count is fetched,
        /// which can be after Initialize has returned. An agent without valid coordinates is not
        /// shown.
        /// </summary>
        private async void AddAssignedAgentToMap()
        {
            if (Order?.Agent?.LatLng?.IsValid == true)
            {
                var count = await GetAgentOrderCount(Order.Agent.Id);
                ScriptExecutor.AddAgent(Order.Agent, OrderStatus.ASSIGNED, count);
            }
        }

        #endregion
    }
}
