/*
 * Loads and shows the event history of one order in a popup. SetParameters takes the order's id
 * and number, and OnLoaded or RefreshCommand then runs OnRefresh. OnRefresh fetches every event
 * for that id in a single request and refills OrderEventList, with IsUpdating set while the
 * request runs. The parameterless constructor exists only for the designer and fills five sample
 * events.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// 이력 ViewModel
    /// </summary>
    public class OrderHistoryViewModel : ManagerViewModelBase
    {
        private readonly IMonitoringService _monitoringService;
        private readonly IAlertService _alertService;
        /// <summary>
        /// Stays null until SetParameters receives an Order, and while it is null OnRefresh does
        /// nothing.
        /// </summary>
        private long? _orderId;
        private bool _isUpdating;
        private string _orderNumber;
        private ICommand _refreshCommand;
        public ObservableCollection<OrderEvent> OrderEventList { get; } = new();

        /// <summary>
        /// Int32.MaxValue makes the single page-0 request ask for all of the order's events at
        /// once, so the popup has no paging.
        /// </summary>
        protected override int DefaultPageSize => Int32.MaxValue;

        public bool IsUpdating
        {
            get => _isUpdating;
            set => SetProperty(ref _isUpdating, value);
        }

        public string OrderNumber
        {
            get => _orderNumber;
            set => SetProperty(ref _orderNumber, value);
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand ??= new RelayCommand(OnRefresh); }
        }

        public OrderHistoryViewModel(IMonitoringService orderService, IAlertService alertService)
        {
            _monitoringService = orderService;
            _alertService = alertService;
        }

        /// <summary>
        /// Outside design mode this constructor throws, so at runtime the instance must come from
        /// the service constructor.
        /// </summary>
        public OrderHistoryViewModel()
        {
            if (IsInDesignMode)
            {
                for (var i = 0; i < 5; i++)
                {
                    // The loop index 0 to 4 is cast straight to OrderEventType, so the designer
                    // shows the descriptions of the enum values numbered 0 to 4.
                    OrderEventList.Add(new OrderEvent
                    {
                        CreatedAt = DateTime.Now,
                        UserName = "홍길동",
                        EventName = ((OrderEventType)i).GetLocalizedDescription(),
                        UserGroup = "Admin",
                        After = new()
                        {
                            "기사 배정"
                        },
                        Before = new()
                        {
                            "바뀐내용"
                        }
                    });
                }

                OrderNumber = "20201019121125#4684";
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            // The list pattern matches only when the first argument is an Order, and any later
            // arguments are ignored; otherwise the earlier id and number are kept.
            if (parameters is [Order order, ..])
            {
                _orderId = order.Id;
                OrderNumber = order.Number;
            }
        }

        /// <summary>
        /// As async void it is not awaited by OnLoaded or the command, so every exception must be
        /// caught here.
        /// </summary>
        public override async void OnRefresh()
        {
            if (!_orderId.HasValue)
            {
                return;
            }

            try
            {
                IsUpdating = true;
                // The list is cleared before the request, so if the response is not a success it
                // stays empty and no alert is shown.
                OrderEventList.Clear();

                var response = await _monitoringService.FindOrderEventsAsync(_orderId.Value, 0, DefaultPageSize);
                if (response.IsSuccess)
                {
                    response.Data.ForEach(e =>
                    {
                        OrderEventList.Add(e);
                    });
                }
            }
            catch (Exception e)
            {
                _alertService.ShowError(e);
                _logger.Error(e);
            }
            finally
            {
                // This runs in finally, so the busy flag is reset after errors too.
                IsUpdating = false;
            }
        }

        protected override void OnLoaded()
        {
            OnRefresh();
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(OrderHistoryViewModel));
    }
}
