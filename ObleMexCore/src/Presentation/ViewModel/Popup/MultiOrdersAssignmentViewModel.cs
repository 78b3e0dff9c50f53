/*
 * Assigns a batch of orders to one agent, one order at a time, and shows each order's outcome in a
 * popup. SetParameters supplies the orders and the agent, and OnLoaded starts the loop once both
 * are set. For each order, the loop asks the order service whether the order can be assigned and
 * waits for the user if confirmation is required. It then requests the assignment and records
 * success or failure on the item. A TaskCompletionSource shared by the loop and the two commands
 * is what pauses the loop: confirming completes it with true, while cancelling or closing the
 * popup completes it with false.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// Runtime code must use the constructor that takes services; the parameterless one exists only
    /// for the XAML designer and throws anywhere else.
    /// </summary>
    public class MultiOrdersAssignmentViewModel : ManagerViewModelBase
    {
        // 매개변수 저장
        private readonly IOrderService _orderService;
        /// <summary>
        /// Read only for the current partner's name, which is passed to the helpers that build
        /// check results and error messages.
        /// </summary>
        private readonly IUserSettingsService _userSettingsService;

        // 배정 취소 유무
        private bool _isCanceled;

        // 주문 확인 작업이 완료되었을 때 완료된 작업 및 결과를 설정
        private TaskCompletionSource<bool> _orderConfirmationTaskCompletionSource;

        // 배정이 모두 완료되었는지 여부
        private bool _isCompleted;

        // 성공적으로 배정된 주문 수
        private int _completedCount;

        // 배정이 필요한 주문 목록
        private ObservableCollection<MultiOrdresAssignmentItem> _orders;

        // 배정 기사
        private AgentOrderCount _agent;

        // 현재 배정중인 주문 데이타
        private MultiOrdresAssignmentItem _currentOrder;

        // 주문 배정 작업
        private ICommand _assignOrderCommand;

        // 주문 배정 취소
        private ICommand _cancelOrderAssignmnetCommand;

        #region Properties

        /// <summary>
        /// 배정이 모두 완료되었는지 여부
        /// </summary>
        public bool IsCompleted
        {
            get => _isCompleted;
            // Set to true only after the loop has visited every order; a cancelled run returns
            // early and leaves it false.
            set => SetProperty(ref _isCompleted, value, nameof(IsCompleted));
        }

        /// <summary>
        /// 성공적으로 배정된 주문 수
        /// </summary>
        public int CompletedCount
        {
            get => _completedCount;
            // Computed once, after the loop ends, rather than incremented as each order succeeds.
            set => SetProperty(ref _completedCount, value, nameof(CompletedCount));
        }

        /// <summary>
        /// 배정이 필요한 주문 목록
        /// </summary>
        public ObservableCollection<MultiOrdresAssignmentItem> Orders
        {
            get => _orders;
            // SetParameters replaces the whole collection, while the loop changes each item's
            // Status, ResultMessage and IsConfirmationRequired in place.
            set => SetProperty(ref _orders, value, nameof(Orders));
        }

        /// <summary>
        /// 배정 기사
        /// </summary>
        public AgentOrderCount Agent
        {
            get => _agent;
            set => SetProperty(ref _agent, value, nameof(Agent));
        }

        /// <summary>
        /// 현재 배정중인 주문 데이타
        /// </summary>
        public MultiOrdresAssignmentItem CurrentOrder
        {
            get => _currentOrder;
            // Set just before each order is checked and cleared after the loop; OnClosed treats a
            // non-null value as an assignment still in progress.
            set => SetProperty(ref _currentOrder, value, nameof(CurrentOrder));
        }

        // 주문 배정 확인
        public ICommand AssignOrderCommand
        {
            // Built lazily and reused. It runs when the user accepts an order that needed
            // confirmation.
            get => _assignOrderCommand
                ?? (_assignOrderCommand = new RelayCommand<MultiOrdresAssignmentItem>(order =>
                {
                    order.ResultMessage = null;
                    order.IsConfirmationRequired = false;
                    // Completing the pending source with true resumes the waiting loop, which then
                    // calls AssignOrderAsync. Because TrySetResult is used, a repeated click on an
                    // already completed source is ignored instead of throwing.
                    _orderConfirmationTaskCompletionSource.TrySetResult(true);
                }));
        }

        // 배정 취소
        public ICommand CancelOrderAssignmentCommand
        {
            // Built lazily and reused. It shares CancelOrderAssignment with OnClosed, so a
            // per-item cancel and a popup close behave the same way for that item.
            get => _cancelOrderAssignmnetCommand
                ?? (_cancelOrderAssignmnetCommand = new RelayCommand<MultiOrdresAssignmentItem>(CancelOrderAssignment));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiOrdersAssignmentViewModel"/> class
        /// </summary>
        public MultiOrdersAssignmentViewModel(IOrderService orderService, IUserSettingsService userSettingsService)
        {
            // The service constructor only stores the services; no work starts until SetParameters
            // and OnLoaded run.
            _orderService = orderService;
            _userSettingsService = userSettingsService;
        }

        /// <summary>
        /// Initializes a new instance of the<see cref="MultiOrdersAssignmentViewModel"/> class
        /// </summary>
        public MultiOrdersAssignmentViewModel()
        {
            // Only the designer gets sample data, so the layout can be previewed without services.
            if (IsInDesignMode)
            {
                // The sample agent fills the agent header of the designer preview.
                Agent = new AgentOrderCount
                {
                    OrderStatus = AgentOrderStatus.ON_ORDER,
                    Partner = new Partner { Name = "샘플지점" },
                    Contact = new Contact { Name = "아무개", PhoneNumber1 = "01011111111" },
                };

                // The sample items cover the visible states: one with a result message, one that
                // requires confirmation, several with messages only, and two plain rows.
                Orders = new ObservableCollection<MultiOrdresAssignmentItem>
                {
                    new MultiOrdresAssignmentItem
                    {
                        ResultMessage = "배차에 실패하였습니다.",
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "샘플상회 길게ㅣ레ㅣ데ㅣ렐",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "삼성동길게기레기"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 관악구 예시로 1 길게길게길게레게리게게"
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                    {
                        IsConfirmationRequired = true,
                        ResultMessage = "확인이 필요함",
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 강남구 예시로 2",
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                    {
                        ResultMessage = "확인이 필요함",
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 강남구 예시로 2",
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                        {
                        ResultMessage = "확인이 필요함",
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 강남구 예시로 2",
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                    {
                        ResultMessage = "확인이 필요함",
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 강남구 예시로 2",
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                        {
                        ResultMessage = "확인이 필요함",
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 강남구 예시로 2",
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                    {
                        ResultMessage = "확인이 필요함",
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 강남구 예시로 2",
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                    {
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 강남구 예시로 3",
                                }
                            }
                        }
                    },
                    new MultiOrdresAssignmentItem
                    {
                        Order= new Order
                        {
                            Number = "20160503170631#6709",
                            OriginLocation = new Location
                            {
                                CompanyName = "주식회사 샘플",
                                Address = new OrderAddress
                                {
                                    EupMyunDong = "대치동"
                                }
                            },
                            DestLocation = new Location
                            {
                                Address = new OrderAddress
                                {
                                    BaseAddress = "서울시 관악구 예시로 4",
                                }
                            }
                        }
                    }

                };
                // The confirmation-required sample item is selected as current, and completion is
                // set, so the designer shows both the in-progress row and the finished state.
                CurrentOrder = Orders[1];
                IsCompleted = true;
                return;
            }

            // Outside the designer the parameterless constructor fails immediately, so the popup
            // cannot run without the services.
            throw new DesignTimeConstructorException();
        }
        #endregion

        public override void SetParameters(params object[] parameters)
        {
            // If the parameters are null or fewer than two, nothing is set, and OnLoaded then
            // skips the loop. A second parameter that is not an AgentOrderCount makes the 'as'
            // cast yield null, which also stops OnLoaded from starting.
            if (parameters != null && parameters.Length >= 2)
            {
                // Each Order is wrapped in a new item that starts with no message and no
                // confirmation flag, so the view can track per-order progress.
                Orders = new ObservableCollection<MultiOrdresAssignmentItem>( // 배정이 필요한 주문 목록 세팅
                    (parameters[0] as IEnumerable<Order>).Select(o => new MultiOrdresAssignmentItem { Order = o }));
                Agent = parameters[1] as AgentOrderCount; // 배정 기사 세팅
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Both values must be present; this is the only place the assignment loop is started.
            if (Orders != null && Agent != null)
            {
                // AssignOrders is async void, so OnLoaded returns at the loop's first await, and
                // the rest of the loop runs on later continuations.
                AssignOrders();
            }
        }

        protected override void OnClosed()
        {
            // The flag is checked at the top of each iteration, so no new order starts after a
            // close; the order already in progress is handled below.
            _isCanceled = true;

            // 주문 배정 중인 경우에는 배정 취소
            if (CurrentOrder != null)
            {
                // Cancelling marks the current item as Cancel and completes its pending
                // confirmation with false. A loop waiting on confirmation therefore resumes, skips
                // the assignment and returns at the next cancellation check.
                CancelOrderAssignment(CurrentOrder);
            }
        }

        // 주문 배치 로직
        private async void AssignOrders()
        {
            // Orders are processed strictly in sequence, and each order's check, confirmation and
            // assignment finish before the next one begins.
            foreach (var order in Orders)
            {
                if (_isCanceled)
                {
                    return;
                }

                // The current order is set before the server call, so the view can show which row
                // is in progress and a close during the check can cancel that row.
                CurrentOrder = order; // 현재 주문 데이타 설정 
                var checkResult = await CheckOrderAssignmentAsync(order.Order, Agent.AgentId); // 배정 가능한 주문인지 확인 < 주문서버통신 >
                // The await resolves at once for Assignable (true) or Unassignable (false). For
                // ConfirmationRequired it stays pending until a command or a close completes the
                // source.
                var isAssignmentConfirmed = await ConfirmOrderAssignmentCheckResult(order, checkResult); // 확인결과 가능한 배정/ 확인필요 배정/ 불가능 배정 이니까 불가능한건 Fail 뜨면서 작업종료
                if (isAssignmentConfirmed)
                {
                    // This runs only after a true confirmation. Unassignable and cancelled items
                    // keep the status and message set by those paths.
                    var assignResult = await AssignOrderAsync(order.Order, Agent); // 배정 가능한 주문인 경우 배정처리 < 주문서버통신 >
                    SetOrderAssignmentResult(order, assignResult); // 배정 처리 결과 ( 성공 / 실패 ) 

                    // The refresh message is sent after every attempted assignment, whether it
                    // succeeded or failed, but not for skipped orders.
                    WeakReferenceMessenger.Default.Send(new IdMessage(order.Order.Id), "MonitoringViewModel"); // 모니터링 페이지의 주문 목록 새로고침을 위해 「모니터링 페이지」에 
                }                                                                                                                                 //  IdMessage 이벤트 메시지를 보낸다
            }

            // Reached only when no cancellation interrupted the loop; a close skips completion,
            // the count and the agent refresh.
            IsCompleted = true; // 배정 완료됨 
            CurrentOrder = null; // 현재 배정주문은 비움 
            // For example, five orders with three Success, one Fail and one Cancel give a count of
            // 3.
            CompletedCount = Orders.Count(o => o.Status == AssigningOrderStatus.Success); // 배정 성공된 주문 수

            // A single refresh for the agent is sent after the whole batch, instead of one per
            // order.
            WeakReferenceMessenger.Default.Send(new IdMessage(Agent.AgentId), "AgentMonitoringViewModel"); // 기사 모니터링 화면 새로고침
        }

        // 확인 가능한 기사, 확인이 필요, 확인 불가한 기사 조건 검색 ( 세부적임 ) 
        private async Task<OrderAssignmentCheckResult> CheckOrderAssignmentAsync(Order order, long? agentId)
        {
            // The service result carries both Data and Error, and both are handed to the helper,
            // which decides the check state and message.
            var response = await _orderService.GetOrderStatusForAssignAsync(order.Id, agentId);
            // A null CurrentPartner passes a null name through the '?.' operator instead of
            // throwing.
            return OrderAssignmentHelper.GetOrderAssignmentCheckResult(order, Agent, response.Data, _userSettingsService.User.CurrentPartner?.Name, response.Error, true);
        }

        private async Task<OrderAssignmentResult> AssignOrderAsync(Order order, AgentOrderCount agent) //  주문서버에게 배정 요청
        {
            // The assignment request uses only the order id and the agent id; the two remaining
            // arguments are passed as null.
            var assignResponse = await _orderService.AssignAgentAsync(order.Id.Value, agent.AgentId.Value, null, null);
            // On success, no message is attached, so SetOrderAssignmentResult clears any earlier
            // message on the item.
            if (assignResponse.IsSuccess)
            {
                return new OrderAssignmentResult(OrderAssignmentResultState.Assigned, null, null);
            }

            // When the service reports an error, the helper builds the text from the error, the
            // returned order status, the partner name and the agent contact name, and
            // Resources.can_not_assign is passed as the third argument.
            if (assignResponse.Error != null)
            {
                return new OrderAssignmentResult(OrderAssignmentResultState.Failed, OrderAssignmentHelper.GetOrderAssignmentErrorMessage(
                    assignResponse.Error, assignResponse.Data?.Status, _userSettingsService.User.CurrentPartner?.Name, agent.Contact?.Name), Resources.can_not_assign);
            }

            // A failure without an error object still counts as Failed, with no message at all.
            return new OrderAssignmentResult(OrderAssignmentResultState.Failed, null, null);
        }

        private Task<bool> ConfirmOrderAssignmentCheckResult(MultiOrdresAssignmentItem order, OrderAssignmentCheckResult result)
        {
            // A fresh source is created for every order and replaces the previous one. This way
            // the commands always complete the confirmation that the current iteration is
            // awaiting.
            _orderConfirmationTaskCompletionSource = new TaskCompletionSource<bool>(); // 주문 확인 작업

            switch (result.State)
            {
                case OrderAssignmentCheckResultState.Assignable: // 배정 가능인 경우 
                    // The source completes synchronously, so the loop's await continues without
                    // waiting for the user.
                    _orderConfirmationTaskCompletionSource.TrySetResult(true);
                    break;
                case OrderAssignmentCheckResultState.Unassignable:  // 배정 불가능한 경우 
                    // The check's message is kept on the item, so the user sees why it was not
                    // assigned, and the Fail status counts against CompletedCount.
                    order.ResultMessage = result.Message;
                    order.Status = AssigningOrderStatus.Fail;
                    _orderConfirmationTaskCompletionSource.TrySetResult(false);
                    break;
                // The source is left incomplete on purpose, which suspends the loop until
                // AssignOrderCommand, CancelOrderAssignmentCommand or OnClosed completes it.
                case OrderAssignmentCheckResultState.ConfirmationRequired:  // 확인을 필요로하는 경우 
                    order.ResultMessage = result.Message;
                    order.IsConfirmationRequired = true;
                    break;
            }
            return _orderConfirmationTaskCompletionSource.Task; // 주문 확인 작업의 Task 결과 
        }

        private void SetOrderAssignmentResult(MultiOrdresAssignmentItem order, OrderAssignmentResult assignResult)
        {
            // Every state other than Assigned maps to Fail.
            order.Status = assignResult.State == OrderAssignmentResultState.Assigned // True 인 경우에는 Success, 아닌 경우에는 Fail을 반환한다
                ? AssigningOrderStatus.Success 
                : AssigningOrderStatus.Fail;

            // The message is overwritten even when null, which replaces any text left over from
            // the check stage.
            order.ResultMessage = assignResult.Message;
        }

        private void CancelOrderAssignment(MultiOrdresAssignmentItem order)
        {
            // Clearing the message and flag hides the confirmation prompt for the item before it
            // is marked cancelled.
            order.ResultMessage = null;
            order.IsConfirmationRequired = false;
            order.Status = AssigningOrderStatus.Cancel;
            // The '?.' guards against a close before the first order has been checked, when no
            // source exists yet. Because TrySetResult is used, cancelling after the source has
            // completed changes only the item's display.
            _orderConfirmationTaskCompletionSource?.TrySetResult(false);
        }
    }
}
