/*
 * Drives the order monitoring tab. The current inputs are turned into a MonitoringSearchInfo
 * snapshot held in _searchAction, and every later page load, automatic refresh, undo or redo and
 * Excel download runs that snapshot rather than the live inputs. FindOrdersAsync loads the pages:
 * a new search, a refresh, a polling tick, undo or redo and the scroll command all reach it, and
 * its clear flag chooses between reloading from the first page and appending. The paging fields
 * are shared across those calls and advanced through MethodHelper.VerifyPage. Orders changed on
 * other screens arrive through the messenger and are patched in place, and the selected order can
 * be sent to the agent map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using Microsoft.Win32;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// 주문 모니터링 탭. Searches orders page by page, refreshes them at the chosen interval, keeps
    /// its searches for undo and redo, and opens the order screens and the agent map.
    /// </summary>
    public class MonitoringViewModel : FloatableTabViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(MonitoringViewModel));
        /// <summary>
        /// Base of the default download file name; a timestamp is appended when the dialog opens.
        /// </summary>
        private const string DefaultExcelFileName = "모니터링";

        private readonly IOrderService _orderService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;
        private readonly IPollingService _pollingService;
        /// <summary>
        /// Created once in the constructor and owned by this tab; it is only removed from the
        /// polling service in Cleanup.
        /// </summary>
        private readonly IPollingModule _refreshPolling;

        // 검색 조건 저장 및 취소(undo), 재수행(redo)
        private readonly UserAction<MonitoringSearchInfo> _searchAction = new UserAction<MonitoringSearchInfo>();
        /// <summary>
        /// Bound to _searchAction, so SaveState records its current State and Undo or Redo write a
        /// recorded state back into it.
        /// </summary>
        private readonly UserActionCaretaker<MonitoringSearchInfo> _searchCaretaker;

        /// <summary>
        /// Paging state shared by every FindOrdersAsync call; the page count and item total come
        /// from the last response, and VerifyPage moves the index by ref.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

        /// <summary>
        /// Filled only by FindOrdersAsync and patched row by row by OnOrderChanged.
        /// </summary>
        public ObservableCollection<Order> Orders { get; } = new ObservableCollection<Order>();

        /// <summary>
        /// All statuses, checked by default, with the counts of the last search.
        /// </summary>
        public OrderStatusFilterCollection StatusFilters { get; } = new OrderStatusFilterCollection();

        /// <summary>
        /// Partner selection used when multi-partner monitoring is on; it starts with all partners
        /// selected.
        /// </summary>
        public MultiPartnerMonitoringFilter MultiMonitoringFilter { get; }

        public List<MonitoringInterval> MonitoringIntervalList { get; } = MethodHelper.CreateEnumList<MonitoringInterval>();
        public List<MonitoringSearchOption> SearchOptionList { get; } = MethodHelper.CreateEnumList<MonitoringSearchOption>();

        // null 은 '전체'
        public List<ClientChargePayTime?> ClientChargePayTimeList { get; } = CreateOptionList<ClientChargePayTime>();
        public List<PaymentFinishedOption?> PaymentFinishedOptionList { get; } = CreateOptionList<PaymentFinishedOption>();
        public List<OrderTypeSearchOption?> OrderTypeSearchOptionList { get; } = CreateOptionList<OrderTypeSearchOption>();
        public List<DeliveryTypeSearchOption?> DeliveryTypeSearchOptionList { get; } = CreateOptionList<DeliveryTypeSearchOption>();

        private Order _selectedOrder;
        public Order SelectedOrder
        {
            get => _selectedOrder;
            set
            {
                // A new selection makes the commands re-check whether they can run.
                if (SetProperty(ref _selectedOrder, value)) CommandHelper.NotifyCanExecuteChanged(this);
            }
        }

        /// <summary>
        /// Also makes polling ticks skip while a load is running.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// Holds either the server's total or, for a locally matched search, the number of rows
        /// listed.
        /// </summary>
        private long _totalOrderCount;
        public long TotalOrderCount
        {
            get => _totalOrderCount;
            set => SetProperty(ref _totalOrderCount, value);
        }

        private MonitoringInterval _selectedMonitoringInterval;
        /// <summary>
        /// Changing the interval restarts the automatic refresh; Manual stops it.
        /// </summary>
        public MonitoringInterval SelectedMonitoringInterval
        {
            get => _selectedMonitoringInterval;
            set
            {
                // Only a real change restarts the timer; setting the same interval does nothing.
                if (SetProperty(ref _selectedMonitoringInterval, value))
                {
                    StartMonitoring();
                }
            }
        }

        /// <summary>
        /// Like the other search inputs, changing this starts no search; it is copied into the
        /// snapshot by CreateSearchInfo.
        /// </summary>
        private bool _isRealTimeMonitoring;
        /// <summary>
        /// 실시간 모니터링: searches the last day instead of the date range.
        /// </summary>
        public bool IsRealTimeMonitoring
        {
            get => _isRealTimeMonitoring;
            set => SetProperty(ref _isRealTimeMonitoring, value);
        }

        private MonitoringSearchOption _selectedSearchOption;
        public MonitoringSearchOption SelectedSearchOption
        {
            get => _selectedSearchOption;
            set => SetProperty(ref _selectedSearchOption, value);
        }

        private string _searchKeyword;
        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        private DateTime? _startDate;
        public DateTime? StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        private DateTime? _endDate;
        public DateTime? EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }

        private ClientChargePayTime? _selectedClientChargePayTime;
        public ClientChargePayTime? SelectedClientChargePayTime
        {
            get => _selectedClientChargePayTime;
            set => SetProperty(ref _selectedClientChargePayTime, value);
        }

        private PaymentFinishedOption? _selectedPaymentFinishedOption;
        public PaymentFinishedOption? SelectedPaymentFinishedOption
        {
            get => _selectedPaymentFinishedOption;
            set => SetProperty(ref _selectedPaymentFinishedOption, value);
        }

        private OrderTypeSearchOption? _selectedOrderTypeSearchOption;
        public OrderTypeSearchOption? SelectedOrderTypeSearchOption
        {
            get => _selectedOrderTypeSearchOption;
            set => SetProperty(ref _selectedOrderTypeSearchOption, value);
        }

        private DeliveryTypeSearchOption? _selectedDeliveryTypeSearchOption;
        public DeliveryTypeSearchOption? SelectedDeliveryTypeSearchOption
        {
            get => _selectedDeliveryTypeSearchOption;
            set => SetProperty(ref _selectedDeliveryTypeSearchOption, value);
        }

        private bool _spcOptionalChecked;
        /// <summary>
        /// 선택배송 주문 표시 여부; unchecked hides them.
        /// </summary>
        public bool SpcOptionalChecked
        {
            get => _spcOptionalChecked;
            set => SetProperty(ref _spcOptionalChecked, value);
        }

        private bool _isEnforcedAssignmentNotConfirm;
        /// <summary>
        /// 강제배정 미확인 주문만 조회
        /// </summary>
        public bool IsEnforcedAssignmentNotConfirm
        {
            get => _isEnforcedAssignmentNotConfirm;
            set => SetProperty(ref _isEnforcedAssignmentNotConfirm, value);
        }

        #region Commands
        /// <summary>
        /// Each command is created on first access and then reused from its backing field.
        /// </summary>
        public ICommand SearchOrderCommand => _searchOrderCommand ??= new RelayCommand(SearchOrder);
        /// <summary>
        /// Bound to reaching the end of the list; it appends the next page.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ??= new RelayCommand(async () => await FindOrdersAsync(false));
        /// <summary>
        /// Enabled only when rows are listed; this is re-evaluated after each load finishes.
        /// </summary>
        public ICommand ExportToExcelCommand => _exportToExcelCommand ??= new RelayCommand(ExportToExcel, () => Orders.Count > 0);
        // The order commands need an order: a menu opened before any row is selected stays disabled.
        public ICommand SelectOrderCommand => _selectOrderCommand ??= new RelayCommand<Order>(
            order => _navigationService.NavigateTo(ViewModelType.OrderDetail, order.Id), order => order != null);
        public ICommand ChangeOrderStatusCommand => _changeOrderStatusCommand ??= new RelayCommand<Order>(
            order => _navigationService.NavigateTo(ViewModelType.ChangeOrderStatus, order), order => order != null);
        public ICommand OrderHistoryCommand => _orderHistoryCommand ??= new RelayCommand<Order>(
            order => _navigationService.NavigateTo(ViewModelType.OrderHistory, order), order => order != null);
        public ICommand OrderAssignmentCommand => _orderAssignmentCommand ??= new RelayCommand<Order>(
            order => _navigationService.NavigateTo(ViewModelType.OrderAssignment, order), order => order != null);
        /// <summary>
        /// Opens the agent map; orders are assigned there by dragging them from this list.
        /// </summary>
        public ICommand AgentMonitoringCommand => _agentMonitoringCommand ??= new RelayCommand(
            () => _navigationService.NavigateTo(ViewModelType.AgentMonitoring));
        /// <summary>
        /// The parameter names the clicked point of the selected order (origin or destination
        /// column, agent name or number).
        /// </summary>
        public ICommand MoveToMapCommand => _moveToMapCommand ??= new RelayCommand<MonitoringSearchOption>(MoveToMap);

        /// <summary>
        /// Backing fields for the lazily created commands; null until the command is first read.
        /// </summary>
        private ICommand _searchOrderCommand;
        private ICommand _scrollToEndCommand;
        private ICommand _exportToExcelCommand;
        private ICommand _selectOrderCommand;
        private ICommand _changeOrderStatusCommand;
        private ICommand _orderHistoryCommand;
        private ICommand _orderAssignmentCommand;
        private ICommand _agentMonitoringCommand;
        private ICommand _moveToMapCommand;
        #endregion

        public MonitoringViewModel(
            IOrderService orderService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService,
            IAlertService alertService,
            IApiErrorService apiErrorService,
            IPollingService pollingService)
        {
            _orderService = orderService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
            _pollingService = pollingService;

            // The caretaker must be created before any search, since SearchOrder saves every state
            // through it.
            _searchCaretaker = new UserActionCaretaker<MonitoringSearchInfo>(_searchAction);
            // Registers RefreshByPolling as the tick callback; the timer is not started here.
            _refreshPolling = _pollingService.AddPolling(RefreshByPolling);

            MultiMonitoringFilter = MethodHelper.CreateMultiPartnerMonitoringFilter(_userSettingsService,
                                                                                    MultiPartnerInitializationMode.AllSelected);
            // Adds one filter for each order status.
            MethodHelper.CreateEnumList<OrderStatus>().ForEach(status => StatusFilters.Add(status));

            // 기본 탭: 10초 자동 조회, 실시간 모니터링. Fields are set directly so polling starts only
            // with RefreshMonitoring.
            _selectedMonitoringInterval = MonitoringInterval.Every10Seconds;
            _isRealTimeMonitoring = true;
            _spcOptionalChecked = true;
            // Both dates start at today by the server clock, so the first non-real-time search
            // covers one day.
            StartDate = EndDate = ServerDateTime.Today;

            // Registered for the life of the tab, not per view load: a hidden tab still keeps its
            // orders up to date. Senders use the token nameof(MonitoringViewModel).
            WeakReferenceMessenger.Default.Register<IdMessage, string>(this, nameof(MonitoringViewModel),
                (r, m) =>
                {
                    // The message carries the id of the order that changed elsewhere.
                    OnOrderChanged(m.Id);
                });
        }

        /// <summary>
        /// Designer-only constructor that fills sample data; at run time it throws.
        /// </summary>
        public MonitoringViewModel()
        {
            if (IsInDesignMode)
            {
                MethodHelper.CreateEnumList<OrderStatus>().ForEach(status => StatusFilters.Add(status, 3));
                // Six sample orders, each with the status whose numeric value equals the loop
                // index.
                for (var i = 0; i < 6; i++)
                {
                    Orders.Add(new Order
                    {
                        Number = "A01A1" + i,
                        Status = (OrderStatus)i,
                        CreatedAt = DateTime.Now,
                        MonitoringPartnerName = "샘플센터",
                        Agent = new AssignedAgent { Name = "홍길동" },
                        OriginLocation = new Location { CompanyName = "햄버거가게논현점" },
                        DestLocation = new Location { Address = new OrderAddress { BunjiAddress = "강남구 논현동 1-1", EupMyunDong = "논현동" } }
                    });
                }

                IsRealTimeMonitoring = true;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// Restarts the automatic refresh for the selected interval; with refreshNow the orders are
        /// also searched at once (the first time with the current search inputs).
        /// </summary>
        public void RefreshMonitoring(bool refreshNow)
        {
            // Restarts the timer for the current interval whether or not a search is run now.
            StartMonitoring();

            if (refreshNow)
            {
                RefreshOrders();
            }
        }

        /// <summary>
        /// Stops ticks but keeps the module registered, so RefreshMonitoring can start it again.
        /// </summary>
        public void StopMonitoring()
        {
            _refreshPolling.Stop();
        }

        public override void OnRefresh()
        {
            base.OnRefresh();
            // Reruns the last search from the first page, or starts one from the inputs when there
            // is none.
            RefreshOrders();
        }

        /// <summary>
        /// Steps back or forward through the searches made in this tab and searches again.
        /// </summary>
        public override void OnUndoAction(UndoAction action)
        {
            base.OnUndoAction(action);

            // Each caretaker call returns whether a state was restored; any other action restores
            // nothing.
            var restored = action switch
            {
                UndoAction.Undo => _searchCaretaker.Undo(),
                UndoAction.Redo => _searchCaretaker.Redo(),
                _ => false
            };

            if (restored)
            {
                // The inputs are brought back first, so the screen shows the search that is being
                // run.
                ApplySearchInfo(_searchAction.State);
                // Not awaited; FindOrdersAsync catches and reports its own errors.
                _ = FindOrdersAsync(true);
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // Closing stops the timer but keeps it and the messenger handler registered; Cleanup
            // removes both.
            StopMonitoring();
        }

        /// <summary>
        /// The tab is closed for good: its polling and messenger handler go with it.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            _pollingService.RemovePolling(_refreshPolling);
            WeakReferenceMessenger.Default.Unregister<IdMessage, string>(this, nameof(MonitoringViewModel));
        }

        private void StartMonitoring()
        {
            // ThreadTimer must be stopped before it is started again.
            _refreshPolling.Stop();

            // Manual leaves the timer stopped, so only explicit searches load orders.
            if (SelectedMonitoringInterval != MonitoringInterval.Manual)
            {
                // The interval member's numeric value is taken as a number of seconds.
                _refreshPolling.Interval = TimeSpan.FromSeconds((int)SelectedMonitoringInterval);
                _refreshPolling.Start();
            }
        }

        private void RefreshByPolling()
        {
            // A tick during a search, or before the first search, is skipped.
            if (IsLoading || _searchAction.State == null)
            {
                return;
            }

            // Each tick reloads from the first page, so the whole list is refreshed.
            _ = FindOrdersAsync(true);
        }

        private void RefreshOrders()
        {
            if (_searchAction.State == null)
            {
                // Without a saved search the current inputs become the first one.
                SearchOrder();
            }
            else
            {
                _ = FindOrdersAsync(true);
            }
        }

        /// <summary>
        /// Takes the current inputs as a new search, kept for undo unless it equals the last one.
        /// </summary>
        private void SearchOrder()
        {
            // The date range is checked only when it is used; in real-time mode it is skipped.
            if (!IsRealTimeMonitoring && !MethodHelper.VerifySearchDate(StartDate, EndDate))
            {
                return;
            }

            // State must be assigned before SaveState, because the caretaker records whatever
            // _searchAction holds.
            _searchAction.State = CreateSearchInfo();
            _searchCaretaker.SaveState();

            _ = FindOrdersAsync(true);
        }

        /// <summary>
        /// Runs the last search; clear reloads from the first page, otherwise the next page is
        /// appended.
        /// </summary>
        private async Task FindOrdersAsync(bool clear)
        {
            // The snapshot is read once, so edits to the inputs during the await do not change
            // this load.
            var searchInfo = _searchAction.State;
            // VerifyPage sets the page index for a reload or for the next page; when it returns
            // false nothing is loaded.
            if (searchInfo == null || !MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear))
            {
                return;
            }

            try
            {
                IsLoading = true;

                var filter = CreateOrderFilter(searchInfo);
                filter.Page = _pageIndex;
                // A search that filters rows locally asks for everything in one page, because rows
                // are dropped here after download and paging would leave gaps.
                filter.Size = searchInfo.MatchesLocally ? int.MaxValue : DefaultPageSize;

                var response = await _orderService.FindOrdersAsync(filter);
                if (response.IsSuccess)
                {
                    // Rows are replaced only when the answer is in, so a refresh does not blank
                    // the list; the selection is kept by order id.
                    var selectedId = SelectedOrder?.Id;
                    if (clear)
                    {
                        Orders.Clear();
                    }

                    // Missing totals count as 0; the item total is narrowed to int for the paging
                    // check.
                    _pageCount = response.Data.TotalPages ?? 0;
                    _totalItemCount = (int)(response.Data.TotalItems ?? 0);
                    // A null item list adds nothing; the remaining rows pass through the
                    // snapshot's own Matches filter.
                    response.Data.Items?.Where(searchInfo.Matches).ForEach(order => Orders.Add(order));
                    // A search matched here counts the orders it lists.
                    TotalOrderCount = searchInfo.MatchesLocally ? Orders.Count : response.Data.TotalItems ?? 0;
                    // A null count object clears every status count.
                    SetOrderCounts(response.Data.OrderCount);
                    // Orders without an id never match; if the selected order is no longer listed,
                    // the selection becomes null.
                    SelectedOrder = Orders.FirstOrDefault(o => o.Id != null && o.Id == selectedId);
                }
                else
                {
                    // A failed response leaves the current rows untouched.
                    _apiErrorService.ShowMessage(response.Error);
                }
            }
            catch (Exception e)
            {
                _alertService.ShowError(e);
                _logger.Error(e);
            }
            finally
            {
                IsLoading = false;
                // Runs after success or failure, so the Export command follows the new row count.
                CommandHelper.NotifyCanExecuteChanged(this);
            }
        }

        /// <summary>
        /// Another screen changed this order: the row is reloaded in place. Orders not listed here
        /// are ignored.
        /// </summary>
        private async void OnOrderChanged(long? orderId)
        {
            // Async void because it runs from the messenger handler; ids that are null or not
            // listed cost no request.
            if (orderId == null || Orders.All(o => o.Id != orderId))
            {
                return;
            }

            try
            {
                // Requests only that order by id, as a single one-item page.
                var response = await _orderService.FindOrdersAsync(new OrderFilter
                {
                    OrderIds = new List<long?> { orderId },
                    Page = 0,
                    Size = 1
                });

                // A null Data or Items yields no order, and the row is left as it was.
                var order = response.Data?.Items?.FirstOrDefault();
                // The list may have been reloaded meanwhile, so the row is looked up again.
                var index = Orders.IndexOf(Orders.FirstOrDefault(o => o.Id == orderId));
                if (response.IsSuccess && order != null && index >= 0)
                {
                    // Compared by reference before the row is replaced, since the new order is a
                    // different object.
                    var wasSelected = SelectedOrder == Orders[index];
                    // Replacing by index keeps the row's position and lets the grid update just
                    // that row.
                    Orders[index] = order;
                    if (wasSelected)
                    {
                        SelectedOrder = order;
                    }
                }
            }
            catch (Exception e)
            {
                // Only logged, because this background update has no visible action to fail.
                _logger.Error(e);
            }
        }

        /// <summary>
        /// Downloads the orders of the last search (all pages) as the server's Excel file.
        /// </summary>
        private async void ExportToExcel()
        {
            // There is nothing to download until a search has been made.
            var searchInfo = _searchAction.State;
            if (searchInfo == null)
            {
                return;
            }

            var dialog = new SaveFileDialog
            {
                FileName = $"{DefaultExcelFileName}_{DateTime.Now:yyyyMMddHHmmss}",
                DefaultExt = ".xlsx",
                Filter = "Excel (*.xlsx)|*.xlsx",
                AddExtension = true,
                OverwritePrompt = true
            };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                IsLoading = true;

                // No Page or Size is set here, so the filter carries only the search conditions.
                var response = await _orderService.ExcelFindOrdersAsync(CreateOrderFilter(searchInfo));
                if (!response.IsSuccess)
                {
                    // Shows a generic error here rather than the API error service's message.
                    _alertService.ShowMessage(Resources.msg_error, Resources.notice);
                    // Returning inside try still runs finally, so IsLoading is cleared.
                    return;
                }

                // The server's bytes are copied unchanged, and both streams are disposed even if
                // the copy fails.
                using (var stream = response.Data)
                using (var file = File.Create(dialog.FileName))
                {
                    await stream.CopyToAsync(file);
                }
            }
            catch (Exception e)
            {
                _alertService.ShowError(e);
                _logger.Error(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Sends the selected order's point to the agent map (AgentMonitoringViewModel): the origin
        /// for the origin columns, the destination otherwise.
        /// </summary>
        private void MoveToMap(MonitoringSearchOption pointType)
        {
            var order = SelectedOrder;
            if (order == null)
            {
                return;
            }

            // Only the three origin options choose the origin; every other option, including agent
            // columns, chooses the destination.
            var isOrigin = pointType == MonitoringSearchOption.OriginAddress
                           || pointType == MonitoringSearchOption.OriginCompanyName
                           || pointType == MonitoringSearchOption.OriginPhone;
            // A missing location or address leaves every address field of the message null.
            var address = (isOrigin ? order.OriginLocation : order.DestLocation)?.Address;

            // Sent on the token nameof(AgentMonitoringViewModel), so only recipients registered
            // under that token receive it.
            WeakReferenceMessenger.Default.Send(new MoveToMapMessage
            {
                BaseAddress = address?.BaseAddress,
                BunjiAddress = address?.BunjiAddress,
                RoadAddress = address?.RoadAddress,
                LatLng = address?.LatLng,
                Order = order,
                PointType = pointType
            }, nameof(AgentMonitoringViewModel));
        }

        private OrderFilter CreateOrderFilter(MonitoringSearchInfo searchInfo)
        {
            // Adds the multi-partner option built from the current partner selection and the
            // logged-in user's current partner id, which may be null.
            return searchInfo.ToOrderFilter(MethodHelper.CreateMultiPartnerMonitoringOption(
                MultiMonitoringFilter, _userSettingsService.User.CurrentPartner?.Id));
        }

        private MonitoringSearchInfo CreateSearchInfo()
        {
            // Lists are copied with ToList, so later checkbox or partner changes do not alter a
            // saved snapshot.
            return new MonitoringSearchInfo
            {
                SearchKeyword = SearchKeyword,
                StartDate = StartDate,
                EndDate = EndDate,
                SearchOption = SelectedSearchOption,
                ClientChargePayTime = SelectedClientChargePayTime,
                PaymentFinishedOption = SelectedPaymentFinishedOption,
                OrderTypeSearchOption = SelectedOrderTypeSearchOption,
                DeliveryTypeSearchOption = SelectedDeliveryTypeSearchOption,
                CheckedStatuses = StatusFilters.CheckedStatuses.ToList(),
                SpcOptionalChecked = SpcOptionalChecked,
                IsRealTimeMonitoring = IsRealTimeMonitoring,
                IsEnforcedAssignmentNotConfirm = IsEnforcedAssignmentNotConfirm,
                SelectedMonitoringPartners = MultiMonitoringFilter.SelectedMonitoringPartners.ToList()
            };
        }

        /// <summary>
        /// Puts a saved search back into the inputs.
        /// </summary>
        private void ApplySearchInfo(MonitoringSearchInfo searchInfo)
        {
            SearchKeyword = searchInfo.SearchKeyword;
            StartDate = searchInfo.StartDate;
            EndDate = searchInfo.EndDate;
            // A snapshot without a search option restores the enum's default member.
            SelectedSearchOption = searchInfo.SearchOption ?? default;
            SelectedClientChargePayTime = searchInfo.ClientChargePayTime;
            SelectedPaymentFinishedOption = searchInfo.PaymentFinishedOption;
            SelectedOrderTypeSearchOption = searchInfo.OrderTypeSearchOption;
            SelectedDeliveryTypeSearchOption = searchInfo.DeliveryTypeSearchOption;
            // Each status filter ends up checked exactly when its status is in the snapshot.
            StatusFilters.ForEach(filter => filter.IsChecked = searchInfo.CheckedStatuses.Contains(filter.Item.Status));
            SpcOptionalChecked = searchInfo.SpcOptionalChecked;
            IsRealTimeMonitoring = searchInfo.IsRealTimeMonitoring;
            IsEnforcedAssignmentNotConfirm = searchInfo.IsEnforcedAssignmentNotConfirm;

            // Partners are restored only while multi-partner monitoring is in use; otherwise the
            // selection is left as it is.
            if (MultiMonitoringFilter.IsUsedMultiPartnerMonitoring)
            {
                MultiMonitoringFilter.SelectPartners(searchInfo.SelectedMonitoringPartners.Select(p => p.UserId).ToList());
            }
        }

        private void SetOrderCounts(OrderCount count)
        {
            // Each status gets its own count field, and a missing count leaves that status without
            // a number.
            StatusFilters.SetOrderCount(OrderStatus.AWAITING, count?.AwaitingOrdersCount);
            StatusFilters.SetOrderCount(OrderStatus.SUBMITTED, count?.SubmittedOrdersCount);
            StatusFilters.SetOrderCount(OrderStatus.ASSIGNED, count?.AssignedOrdersCount);
            StatusFilters.SetOrderCount(OrderStatus.PICKED_UP, count?.PickedUpOrdersCount);
            StatusFilters.SetOrderCount(OrderStatus.DELIVERED, count?.DeliveredOrdersCount);
            StatusFilters.SetOrderCount(OrderStatus.CANCELED, count?.CanceledOrdersCount);
        }

        private static List<T?> CreateOptionList<T>() where T : struct
        {
            // The leading null is the first entry; for an enum with members A and B the list is
            // null, A, B.
            var list = new List<T?> { null };
            list.AddRange(MethodHelper.CreateEnumList<T?>());
            return list;
        }
    }
}
