/*
 * Lists per-partner accounting statistics for a date range, loading them page by page, and routes
 * row actions to the order, mcash history, adjustment and pending pages. The search command
 * validates the range and copies it into _searchStartDate and _searchEndDate. It then sends an
 * analytics event and reloads from scratch. The scroll command appends further pages using that
 * stored range. Both paths share the paging fields, and each successful response refreshes them.
 * Non-admin managers are always filtered to their current partner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using log4net;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class AccountingPartnerViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AccountingPartnerViewModel));

        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// This limit applies to every manager type; this view model has no admin-specific period.
        /// </summary>
        private const int DefaultSearchPeriod = 31;

        /// <summary>
        /// Created on first access and then reused, so the loader clears and appends to the same
        /// instance the view is bound to.
        /// </summary>
        public ObservableCollection<PartnerStats> PartnerStatsList => _partnerStatsList ?? (_partnerStatsList = new ObservableCollection<PartnerStats>());

        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

        /// <summary>
        /// The range stored at the last valid search. It is null until the first search or partner
        /// selection, and until then readers fall back to the pickers.
        /// </summary>
        private DateTime? _searchStartDate;
        private DateTime? _searchEndDate;

        private ObservableCollection<PartnerStats> _partnerStatsList;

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

        private List<string> _searchOptionList;
        public List<string> SearchOptionList
        {
            get => _searchOptionList;
            set => SetProperty(ref _searchOptionList, value);
        }

        private int _selectedSearchOptionIndex;
        public int SelectedSearchOptionIndex
        {
            get => _selectedSearchOptionIndex;
            set => SetProperty(ref _selectedSearchOptionIndex, value);
        }

        private string _searchKeyword;
        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        private ICommand _searchPartnerCommand;
        public ICommand SearchPartnerCommand => _searchPartnerCommand ?? (_searchPartnerCommand = new RelayCommand(SearchPartner));

        private ICommand _scrollToEndCommand;
        /// <summary>
        /// Skips validation and the analytics event. The dates come from the stored range, but the
        /// keyword and option index are read live, so editing them between scrolls changes the
        /// filter for the appended pages.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(() => SearchPartner(false)));

        private ICommand _selectedPartnerCommand;
        public ICommand SelectedPartnerCommand => _selectedPartnerCommand ?? (_selectedPartnerCommand = new RelayCommand<PartnerStats>(SelectPartner));

        private ICommand _mcashHistoryCommand;
        public ICommand McashHistoryCommand => _mcashHistoryCommand ?? (_mcashHistoryCommand = new RelayCommand<PartnerStats>(NavigateMcashHistory));

        private ICommand _mcashAdjustmentCommand;
        public ICommand McashAdjustmentCommand =>
            _mcashAdjustmentCommand ?? (_mcashAdjustmentCommand = new RelayCommand<PartnerStats>(NavigateMcashAdjustment));

        private ICommand _mcashPendingHistoryCommand;
        public ICommand McashPendingHistoryCommand =>
            _mcashPendingHistoryCommand ?? (_mcashPendingHistoryCommand = new RelayCommand<PartnerStats>(NavigateMcashPendingHistory));

        private ICommand _editColumnCommand;
        public ICommand EditColumnCommand => _editColumnCommand ?? (_editColumnCommand = new RelayCommand<DataListType>(EditColumn));

        public AccountingPartnerViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService, INavigationService navigationService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;

            // Both pickers default to the day before ServerDateTime.Today.
            StartDate = ServerDateTime.Today.AddDays(-1);
            EndDate   = ServerDateTime.Today.AddDays(-1);

            // SearchPartner depends on this order: 0 applies no keyword, 1 is the id, 2 is the
            // partner name and 3 is the partner number. No admin-only entry is added.
            SearchOptionList = new List<string>
            {
                Properties.Resources.not_selected,
                Properties.Resources.id,
                Properties.Resources.partner_name,
                Properties.Resources.partner_number
            };
            SelectedSearchOptionIndex = 0;
        }

        public AccountingPartnerViewModel() //for design
        {
            // Outside the designer, this constructor throws DesignTimeConstructorException instead
            // of building a view model that has no services.
            if (IsInDesignMode)
            {
                for (int i = 0; i < 10; i++)
                {
                    // Sample figures grow with i. For example, TotalProfit = 10000 * i gives 0 for
                    // the first row and 90000 for the tenth.
                    PartnerStatsList.Add(new PartnerStats
                    {
                        PartnerName                      = "지점명",
                        UserId                           = i,
                        TotalCompleteCount               = (i + 1) * 10,
                        TotalMonitoringCount             = (i + 1) * 15,
                        TotalMonitoringCanceledCount     = i,
                        TotalManagementCount             = (i + 1) * 10,
                        TotalManagementCanceledCount     = i + 5,
                        TotalAccountingAmount            = 4321 * i,
                        TotalProfit                      = 10000 * i,
                        TotalMonitoringFee               = 15000 * i,
                        TotalSalesFee                    = 20000 * i,
                        TotalManagementFee               = 25000 * i,
                        TotalCanceledAmount              = 1000 * i,
                        TotalAgentFee                    = 30000 * i,
                        TotalWithdrawal                  = 35000 * i,
                        McashAmount                      = 10000 * i,
                        PendingAmount                    = 1050 * i,
                        PendingCount                     = 3 * i,
                        TotalAgentPersonalExtraChargeAmount = 300 * i
                    });
                }
                // The designer range covers the month before the current local time.
                EndDate = DateTime.Now;
                StartDate = EndDate?.AddMonths(-1);

                SearchOptionList = new List<string>();
                SearchOptionList.Add("선택없음");
                SearchOptionList.Add("지점명");
                SearchOptionList.Add("지점 코드");

                SelectedSearchOptionIndex = 0;
                SearchKeyword = "홍길동";
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        private void SearchPartner()
        {
            // Both checks must pass. The range must stay within DefaultSearchPeriod and must also
            // satisfy VerifySearchDateTodayLater. If either fails, the previous stored range is
            // left untouched.
            if (!MethodHelper.VerifySearchDate(StartDate, EndDate, DefaultSearchPeriod) ||
                !MethodHelper.VerifySearchDateTodayLater(StartDate, EndDate))
                return;

            // The range is stored only after validation, so later scroll loads keep this range
            // even if the pickers change afterward.
            _searchStartDate = _startDate;
            _searchEndDate   = _endDate;

            // The event carries no search-option text here.
            WeakReferenceMessenger.Default.Send(
                new AnalyticsSendEventMessage(AnalyticsEvent.Accounting_PartnerSearched));

            SearchPartner(true);
        }

        private async void SearchPartner(bool clear)
        {
            // When VerifyPage returns false, nothing is loaded and the loading indicator is never
            // shown.
            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear))
                return;

            Loading(true);

            // Blank input becomes null, so no keyword field is sent. Otherwise exactly one of
            // Username, PartnerName or PartnerNumber receives the keyword, chosen by index. If no
            // range has been stored yet, the filter falls back to the pickers, and Value throws if
            // either picker is null.
            var keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword;

            // Uses the stored search range, not the current picker values.
            var filter = new PartnerStatsFilter
            {
                StartDate          = (_searchStartDate ?? StartDate)!.Value,
                EndDate            = (_searchEndDate ?? EndDate)!.Value.LastMillisecondsOfDay(),
                Username           = SelectedSearchOptionIndex == 1 ? keyword : null,
                PartnerName        = SelectedSearchOptionIndex == 2 ? keyword : null,
                PartnerNumber      = SelectedSearchOptionIndex == 3 ? keyword : null,
                PartnerId          = _userSettingsService.User.ManagerType != ManagerType.ADMIN ? _userSettingsService.User.CurrentPartner.Id : null,
                Page               = _pageIndex,
                Size               = DefaultPageSize
            };

            // The list is cleared before the await. During the request, and after a failed one, it
            // stays empty, and the paging fields keep their previous values.
            if (clear)
                PartnerStatsList.Clear();

            var response = await _partnerService.ListPartnerStatsAsync(filter);

            if (response.IsSuccess)
            {
                // These values feed the next VerifyPage call, which decides whether another scroll
                // load is allowed.
                _pageCount = response.Data.TotalPages;
                _totalItemCount = response.Data.TotalItems;

                // A null Items list adds no rows, but the counts above are still updated.
                response.Data.Items?.ForEach(e => PartnerStatsList.Add(e));
            }

            Loading(false);
        }

        private void SelectPartner(PartnerStats partnerStats)
        {
            // A missing stored range is filled from the pickers and kept. A later scroll load
            // without a new search therefore uses these same dates, even though they never passed
            // validation.
            _searchStartDate = _searchStartDate ?? StartDate;
            _searchEndDate   = _searchEndDate ?? EndDate;

            // The order list receives the partner's Id and name plus the stored range, with
            // LastMillisecondsOfDay applied to the end date.
            var param = new Tuple<EntityType, long?, string ,DateTime, DateTime>(EntityType.Partner, partnerStats.PartnerId, partnerStats.PartnerName, _searchStartDate!.Value, _searchEndDate!.Value.LastMillisecondsOfDay());
            _navigationService.NavigateTo(ViewModelType.OrderList, param);
        }

        private void NavigateMcashHistory(PartnerStats partnerStats)
        {
            // Builds a minimal Partner that carries only the Id, the name and the user Id from the
            // stats row.
            var partner = new Partner
            {
                Id = partnerStats.PartnerId,
                Name = partnerStats.PartnerName,
                User = new User{Id = partnerStats.UserId}
            };

            // Passes the current pickers, not the stored range, and does not apply
            // LastMillisecondsOfDay to the end date.
            _navigationService.NavigateTo(ViewModelType.McashHistory, partner, StartDate, EndDate);
        }

        private void NavigateMcashAdjustment(PartnerStats partnerStats)
        {
            var param = new Partner
            {
                Id = partnerStats.PartnerId,
                Name = partnerStats.PartnerName,
                User = new User { Id = partnerStats.UserId }
            };

            // Uses the same minimal Partner as the history route but passes no dates.
            _navigationService.NavigateTo(ViewModelType.McashAdjustmentSchedulers, param);
        }

        private void NavigateMcashPendingHistory(PartnerStats partnerStats)
        {
            // Passes the stats row itself, unlike the two Partner-based routes above.
            _navigationService.NavigateTo(ViewModelType.McashPendingHistory, partnerStats);
        }

        private void EditColumn(DataListType param)
        {
            _navigationService.NavigateTo(ViewModelType.DataGridColumnSetting, param);
        }
    }
}
