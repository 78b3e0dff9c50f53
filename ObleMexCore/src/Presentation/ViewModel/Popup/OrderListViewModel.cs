/*
 * Shows a pageable list of delivered and canceled orders for one agent or partner, chosen through
 * SetParameters, and lets the user open an order, load more rows on scroll or export the grid to
 * Excel. Every load goes through SearchOrder, which checks paging, clears or keeps Orders, and
 * then calls GetPartnerOrders or GetAgentOrders according to CurrentEntityType. Both fetchers fill
 * Orders and update the shared page fields from the response. For agents the two status checkboxes
 * and the combined IsCheckedAll box drive the request, and their setters are written so that one
 * change starts one search. SetParameters is expected to run before OnLoaded, since the fetchers
 * read the filter fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using log4net;

using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Application.Util;

namespace ObleMex.Core.Presentation.ViewModel.Popup;

public class OrderListViewModel : ManagerViewModelBase
{
    private static readonly ILog _logger = LogManager.GetLogger(typeof(OrderListViewModel));
    /// <summary>
    /// Used both as the exported file name and as the payload of the analytics event sent on
    /// export.
    /// </summary>
    private const string DefaultExcelFileName = "오더리스트";

    private readonly IOrderService _orderService;
    private readonly IUserSettingsService _userSettingsService;
    private readonly INavigationService _navigationService;
    private readonly IAlertService _alertService;
    private readonly IApiErrorService _apiErrorService;

    private DateTime _startDate;
    private DateTime _endDate;
    /// <summary>
    /// Id of the agent or partner whose orders are listed; sent as AgentId or PartnerId depending
    /// on CurrentEntityType.
    /// </summary>
    private long? _entityId;
    
    /// <summary>
    /// Paging state shared by SearchOrder and the two fetchers: VerifyPage reads and updates the
    /// count and index, and each successful response overwrites the count and total.
    /// </summary>
    private int _pageCount;
    private int _pageIndex;
    private int _totalItemCount;

    private bool _isUpdating;
    private EntityType _currentEntityType;

    private string _name;

    /// <summary>
    /// Cleared at the start of a fresh search and appended to when the next page loads; its count
    /// also gates the export command.
    /// </summary>
    public ObservableCollection<Order> Orders { get; } = new();

    public bool IsUpdating
    {
        get => _isUpdating;
        set => SetProperty(ref _isUpdating, value);
    }

    /// <summary>
    /// Partner lists ignore the checkboxes and always request delivered and canceled orders; any
    /// other type builds the status filter from them.
    /// </summary>
    public EntityType CurrentEntityType
    {
        get => _currentEntityType;
        set => SetProperty(ref _currentEntityType, value);
    }

    public string Name 
    { 
        get => _name; 
        set => SetProperty(ref _name, value); 
    }

    /// <summary>
    /// These backing fields are sometimes written directly, so that changing one box does not run
    /// the other setters and start extra searches.
    /// </summary>
    private bool _isCheckedAll, _isCheckedDelivered, _isCheckedCanceled;

    public bool IsCheckedAll 
    { 
        get => _isCheckedAll; 
        set 
        {
            // Only a real change runs the body; setting true when it is already true starts no
            // search.
            if (SetProperty(ref _isCheckedAll, value))
            {
                // Writing the fields instead of the properties skips those setters, so this change
                // starts one search below instead of three.
                _isCheckedDelivered = value;
                _isCheckedCanceled = value;
                OnPropertyChanged(nameof(IsCheckedDelivered));
                OnPropertyChanged(nameof(IsCheckedCanceled));
                
                SearchOrder(true);
            }
        } 
    }

    public bool IsCheckedDelivered
    {
        get => _isCheckedDelivered;
        set
        {
            if (SetProperty(ref _isCheckedDelivered, value))
            {
                // ChangeOrderStatus syncs the combined box, then a fresh search runs; e.g.
                // unchecking Canceled while both were on leaves only DELIVERED in the filter and
                // unchecks IsCheckedAll.
                ChangeOrderStatus();
                UpdateOrderList();
            }
        }
    }

    public bool IsCheckedCanceled
    {
        get => _isCheckedCanceled;
        set
        {
            if (SetProperty(ref _isCheckedCanceled, value))
            {
                ChangeOrderStatus();
                UpdateOrderList();
            }
        }
    }

    private ICommand? _searchOrderCommand;
    /// <summary>
    /// Passing true replaces Orders with a fresh result; the scroll command passes false to append
    /// the next page.
    /// </summary>
    public ICommand SearchOrderCommand => _searchOrderCommand ??= new RelayCommand(() => SearchOrder(true));
    private ICommand? _scrollToEndCommand;
    public ICommand ScrollToEndCommand => _scrollToEndCommand ??= new RelayCommand(() => SearchOrder(false));
    private ICommand? _exportToExcelCommand;
    /// <summary>
    /// Enabled only when the user's ManagerType is not ADMIN and at least one order is shown;
    /// CommandHelper.NotifyCanExecuteChanged is called after each search, so this is rechecked.
    /// </summary>
    public ICommand ExportToExcelCommand => _exportToExcelCommand ??= new RelayCommand<DataGrid>(ExportToExcel,
        _ => _userSettingsService?.User.ManagerType is not ManagerType.ADMIN && Orders.Count > 0);


    private ICommand? _selectOrderCommand;
    /// <summary>
    /// Opens the detail view for the clicked order by its Id.
    /// </summary>
    public ICommand SelectOrderCommand => _selectOrderCommand ??= new RelayCommand<Order>(SelectOrder);

    #region 생성자
    /// <param name="orderService">오더 서비스</param>
    /// <param name="userSettingsService">사용자 설정 서비스</param>
    /// <param name="navigationService">화면 이동을 위한 Navigation Service</param>
    /// <param name="alertService">사용자에게 메시지를 보여줄 때 사용하는 서비스</param>
    public OrderListViewModel(IOrderService orderService, IUserSettingsService userSettingsService, INavigationService navigationService,
        IAlertService alertService, IApiErrorService apiErrorService)
    {
        _orderService = orderService;
        _userSettingsService = userSettingsService;
        _navigationService = navigationService;
        _alertService = alertService;
        _apiErrorService = apiErrorService;
    }

    /// <summary>
    /// Design Time을 위한 Constructor
    /// </summary>
    /// <exception cref="DesignTimeConstructorException"></exception>
    public OrderListViewModel()
    {
        // Outside the designer this constructor throws, so runtime instances come from the service
        // constructor.
        if (IsInDesignMode)
        {
            CurrentEntityType = EntityType.Agent;
            
            #region DesignTime Data
            for (var i = 0; i < 10; i++)
            {
                // Sample rows cycle Status through the enum values 0 to 5 by i % 6 and alternate
                // the delivery type on even and odd rows.
                Orders.Add(new Order
                {
                    SubmittedAt = DateTime.Now,
                    SubmittedName = "홍길동",
                    Number = "A01A15",
                    Status = (OrderStatus)(i % 6),
                    Applicant = new Contact {Name = "홍길동"},
                    OriginLocation = new Location
                    {
                        CompanyName = "주식회사 예시",
                        Address = new OrderAddress {EupMyunDong = "대치동"},
                    },
                    DestLocation = new Location
                    {
                        Address = new OrderAddress {EupMyunDong = "역삼동"},
                    },
                    Distance = 1.5 * (i + 1),
                    BaseCharge = 100 * i,
                    ExpenseFee = 100 * i,
                    ExtraCharge = 100 * i,
                    MarginFee = 100 * i,
                    ClientCharge = 100 * i,
                    AgentFee = i * 100,
                    ManagementFee = i * 1000,
                    MonitoringFee = i * 1500,
                    SalesMarginFee = i * 2000,
                    DisplayDeliveryType = i % 2 == 0 ? DisplayDeliveryType.DirectDelivery : DisplayDeliveryType.Normal,
                });
            }

            Name = "예시";
            #endregion
        }
        else
        {
            throw new DesignTimeConstructorException();
        }
    }
    #endregion

    public override void SetParameters(params object[] parameters)
    {
        // No arguments or an empty array leaves the current filter as it is.
        if (parameters is null or { Length: 0 })
            return;

        // The callers pass one Tuple of entity type, id, name, start date and end date; anything
        // else leaves the previous filter untouched.
        if (parameters[0] is not Tuple<EntityType, long?, string, DateTime, DateTime> parameter)
            return;

        CurrentEntityType = parameter.Item1;
        _entityId = parameter.Item2;
        Name = parameter.Item3;
        _startDate = parameter.Item4;
        _endDate = parameter.Item5;
    }

    protected override void OnLoaded()
    {
        // Partner lists search directly; for other types setting IsCheckedAll to true checks both
        // status boxes and lets its setter start the search, so the first agent load includes
        // delivered and canceled orders.
        if (CurrentEntityType is EntityType.Partner)
        {
            UpdateOrderList();
        }
        else
        {
            IsCheckedAll = true;
        }
    }

    #region Excel 내보내기
    /// <summary>
    /// 오더리스트 데이터 엑셀 내보내기
    /// </summary>
    private async void ExportToExcel(DataGrid? dataGrid)
    {
        // The analytics event is sent before the export starts, and IsUpdating stays true while
        // the export is awaited.
        IsUpdating = true;
        
        WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.LocalExcelExport, DefaultExcelFileName));
        
        await ExcelExporter.Export(dataGrid, _alertService, DefaultExcelFileName);
        
        IsUpdating = false;
    }
    #endregion

    /// <summary>
    /// Order Detail 페이지 이동
    /// </summary>
    /// <param name="order">오더 정보</param>
    private void SelectOrder(Order order)
    {
        _navigationService.NavigateTo(ViewModelType.OrderDetail, order.Id);
    }

    /// <summary>
    /// Used by the checkbox setters and OnLoaded; always restarts from a cleared list.
    /// </summary>
    private void UpdateOrderList()
    {
        SearchOrder(true);
    }

    /// <summary>
    /// 오더 검색
    /// </summary>
    /// <param name="clear">true 인 경우 첫 로딩, false 인 경우 추가 로딩</param>
    private async void SearchOrder(bool clear)
    {
        // VerifyPage gets the page count and index by ref along with the clear flag, so the
        // _pageIndex the fetchers send is whatever it leaves; when it returns false nothing is
        // requested and IsUpdating is not touched.
        if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear))
            return;
        
        IsUpdating = true;

        try
        {
            // Clearing before the await means the old rows are gone even if the request then fails
            // or is never sent.
            if (clear)
                Orders.Clear();

            if (CurrentEntityType is EntityType.Partner)
            {
                await GetPartnerOrders();
            }
            else
            {
                await GetAgentOrders();
            }
        }
        catch (Exception e)
        {
            _alertService.ShowError(e);
            _logger.Error(e);
        }
        finally
        {
            // Runs after success or failure so the export command's enabled state follows the new
            // Orders count.
            CommandHelper.NotifyCanExecuteChanged(this);

            IsUpdating = false;
        }
    }

    private async Task GetAgentOrders()
    {
        // Example: only Canceled checked gives [CANCELED]; both checked give [DELIVERED,
        // CANCELED].
        var statuses = new List<OrderStatus>();
        
        if (IsCheckedDelivered)
            statuses.Add(OrderStatus.DELIVERED);
        if (IsCheckedCanceled)
            statuses.Add(OrderStatus.CANCELED);

        // With no status chosen no request is sent; after a fresh search Orders stays empty and
        // the page fields keep their previous values.
        if (!statuses.Any()) 
            return;

        // Dates filter on delivery time; the page index comes from VerifyPage and the size from
        // the base class's DefaultPageSize.
        var filter = new OrderFilter
        {
            AgentId = _entityId,
            Statuses = statuses,
            DeliveredAtStartDate = _startDate,
            DeliveredAtEndDate = _endDate,
            Page = _pageIndex,
            Size = DefaultPageSize,
        };
      
        var response = await _orderService.FindOrdersAsync(filter);

        if (response.IsSuccess)
        {
            // Missing totals count as zero, and these values feed VerifyPage on the next scroll.
            _pageCount = response.Data.TotalPages ?? 0;
            _totalItemCount = (int)(response.Data.TotalItems ?? 0);

            response.Data.Items.ForEach(order => Orders.Add(order));
        }
        else
        {
            // API failures are shown here without throwing, so SearchOrder's catch only sees
            // exceptions.
            _apiErrorService.ShowMessage(response.Error);
        }
    }
    
    /// <summary>
    /// 오더 데이터 가져오기
    /// </summary>
    private async Task GetPartnerOrders()
    {
        // Statuses are fixed here, so the checkboxes have no effect for partners.
        var filter = new OrderListFilterByPartner
        {
            PartnerId = _entityId,
            StartDate = _startDate,
            EndDate = _endDate,
            Statuses = new List<OrderStatus>
            {
                OrderStatus.DELIVERED,
                OrderStatus.CANCELED,
            },
            Page = _pageIndex,
            Size = DefaultPageSize
        };
      
        var response = await _orderService.ListPartnerOrdersAsync(filter);

        if (response.IsSuccess)
        {
            _pageCount = response.Data.TotalPages ?? 0;
            _totalItemCount = (int)(response.Data.TotalItems ?? 0);

            // Orders without DeliveredAt are dropped, so a page can add fewer rows than Size while
            // _totalItemCount still holds the server's count.
            response.Data.Items.ForEach(order =>
            {
                if (order.DeliveredAt.HasValue)
                    Orders.Add(order);
            });
        }
        else
        {
            _apiErrorService.ShowMessage(response.Error);
        }
    }
    
    private void ChangeOrderStatus()
    {
        // Writes the field, not the property, so the IsCheckedAll setter neither overwrites both
        // boxes nor starts a second search; e.g. Delivered true and Canceled false gives false.
        _isCheckedAll = IsCheckedDelivered && IsCheckedCanceled;
        OnPropertyChanged(nameof(IsCheckedAll));
    }
}
