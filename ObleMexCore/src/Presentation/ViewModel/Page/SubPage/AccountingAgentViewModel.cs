/*
 * Lists per-agent accounting statistics for a date range, loading them page by page into one
 * shared collection, and sends row actions to other pages. The search command checks the range
 * against a limit that depends on the manager type, sends an analytics event, and then reloads
 * from scratch. The scroll command appends further pages through the same loader. Both paths share
 * the paging fields, and each successful response refreshes them. Non-admin managers are always
 * filtered to their current partner, and only admins get the partner-name search option.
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
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class AccountingAgentViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AccountingAgentViewModel));

        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;

        private const int AdminSearchPeriod = 1; //관리자는 검색기간 1일만 허용
        private const int DefaultSearchPeriod = 31; //그 외는 한 달 까지

        /// <summary>
        /// Created on first access and then reused, so the bound view and the loader always share
        /// one collection instance. SearchAgent clears and appends to it rather than replacing it.
        /// </summary>
        public ObservableCollection<AgentStats> AgentStatsList => _agentStatsList ?? (_agentStatsList = new ObservableCollection<AgentStats>());

        /// <summary>
        /// Paging state shared by the initial search and the scroll loads. VerifyPage receives the
        /// count and index by reference, together with the clear flag, and each successful response
        /// overwrites the count and the total.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

        private ObservableCollection<AgentStats> _agentStatsList;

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

        private ICommand _searchAgentCommand;
        public ICommand SearchAgentCommand => _searchAgentCommand ?? (_searchAgentCommand = new RelayCommand(SearchAgent));

        private ICommand _scrollToEndCommand;
        /// <summary>
        /// Loads the next page without running the date checks or sending the analytics event. It
        /// reads the current pickers, so a range edited after the last search applies to the
        /// appended pages.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(() => SearchAgent(false)));

        private ICommand _selectedAgentCommand;
        public ICommand SelectedAgentCommand => _selectedAgentCommand ?? (_selectedAgentCommand = new RelayCommand<AgentStats>(SelectAgent));

        private ICommand _mcashPendingHistoryCommand;
        public ICommand McashPendingHistoryCommand => _mcashPendingHistoryCommand ?? (_mcashPendingHistoryCommand = new RelayCommand<AgentStats>(NavigateMcashPendingHistory));

        private ICommand _mcashPendingToPartnerHistoryCommand;
        public ICommand McashPendingToPartnerHistoryCommand => _mcashPendingToPartnerHistoryCommand ?? (_mcashPendingToPartnerHistoryCommand = new RelayCommand<AgentStats>(NavigateMcashPendingToPartnerHistory));

        private ICommand _editColumnCommand;
        public ICommand EditColumnCommand => _editColumnCommand ?? (_editColumnCommand = new RelayCommand<DataListType>(EditColumn));

        public AccountingAgentViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService, INavigationService navigationService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;

            // Both ends start at ServerDateTime.Today, which gives a single-day range.
            StartDate = ServerDateTime.Today;
            EndDate   = ServerDateTime.Today;

            // SearchAgent depends on this order: index 0 applies no keyword, 1 is the id, 2 is the
            // activity name and 3 is the agent number. An appended index 4 maps to the partner
            // name.
            SearchOptionList = new List<string>
            {
                Properties.Resources.not_selected,
                Properties.Resources.id,
                Properties.Resources.agent_activity_name,
                Properties.Resources.agent_number
            };

            // Only the admin list gains a fifth entry, so other managers can never select index 4,
            // and PartnerName stays null in their filter.
            if (userSettingsService.User.ManagerType == ManagerType.ADMIN)
            {
                //파트너 명 검색은 어드민만 지원!
                SearchOptionList.Add(Properties.Resources.partner_name);
            }

            SelectedSearchOptionIndex = 0;
        }

        public AccountingAgentViewModel() //for design
        {
            // Outside the designer, this constructor throws DesignTimeConstructorException instead
            // of building a view model that has no services.
            if (IsInDesignMode)
            {
                for (int i = 0; i < 10; i++)
                {
                    // Sample values grow with i. For example, McashSendPendingCount is 33 % (i +
                    // 1) + 5, which gives 5 at i = 0 and 6 at i = 3.
                    AgentStatsList.Add(new AgentStats
                    {
                        PartnerName                      = "지점",
                        AgentName                        = "홍길동",
                        AgentNumber                      = "A0000A",
                        UserId                           = "ID"+i,
                        CompletedOrderCount              = (i + 1) * 10,
                        TotalDistance                    = i * 1.5,
                        TotalProfit                      = 10000 * i,
                        TotalWithdrawal                  = 35000 * i,
                        McashAmount                      = 10000 * i,
                        McashSendPendingAmount           = 15230 * i,
                        McashSendPendingCount            = 33 % (i + 1) + 5,
                        McashPartnerPendingAmount        = 1000 * i,
                        McashPartnerPendingCount         = 6 * i,
                        TotalAgentPersonalExtraChargeAmount = 300 * i
                    });
                }

                // The first row is then zeroed, so the designer also shows a row with no pending
                // sends.
                AgentStatsList[0].McashSendPendingAmount = 0;
                AgentStatsList[0].McashSendPendingCount = 0;

                EndDate = DateTime.Now;
                StartDate = EndDate?.AddMonths(-1);

                SearchOptionList = new List<string>()
                {
                    "선택없음",
                    "기사명",
                    "기사코드",
                    "지점명",
                };

                SelectedSearchOptionIndex = 0;
                SearchKeyword = "홍길동";
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        private void SearchAgent()
        {
            // An invalid range returns here, before any event is sent or any request is made.
            var maxSearchPeriod = _userSettingsService.User.ManagerType == ManagerType.ADMIN ? AdminSearchPeriod : DefaultSearchPeriod;
            
            if (!MethodHelper.VerifySearchDate(StartDate, EndDate, maxSearchPeriod))
                return;

            // The event carries the text of the chosen option, so SelectedSearchOptionIndex must
            // be a valid index into SearchOptionList.
            WeakReferenceMessenger.Default.Send(
                new AnalyticsSendEventMessage(AnalyticsEvent.Accounting_AgentSearched, SearchOptionList[SelectedSearchOptionIndex]));

            SearchAgent(true);
        }

        private async void SearchAgent(bool clear)
        {
            // When VerifyPage returns false, nothing is loaded and the loading indicator is never
            // shown.
            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear))
                return;

            Loading(true);

            // Blank or whitespace-only input becomes null. For example, a keyword of "  " with
            // option 2 sends no AgentName.
            var keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword;

            // Exactly one keyword field is set for each option index. Calling Value throws if
            // either picker is null, so both pickers must hold a date. Non-admins are pinned to
            // their current partner's Id, while admins send null.
            var filter = new AgentStatsFilter
            {
                StartDate          = StartDate!.Value,
                EndDate            = EndDate!.Value.LastMillisecondsOfDay(),
                Username           = SelectedSearchOptionIndex == 1 ? keyword : null,
                AgentName          = SelectedSearchOptionIndex == 2 ? keyword : null,
                AgentNumber        = SelectedSearchOptionIndex == 3 ? keyword : null,
                PartnerName        = SelectedSearchOptionIndex == 4 ? keyword : null,
                IncludeDeleted     = false,
                PartnerId          = _userSettingsService.User.ManagerType != ManagerType.ADMIN ? _userSettingsService.User.CurrentPartner.Id : null,
                Page               = _pageIndex,
                Size               = DefaultPageSize
            };

            // The list is cleared before the await. During the request, and after a failed one, it
            // stays empty, and the paging fields keep their previous values.
            if (clear)
                AgentStatsList.Clear();

            var response = await _partnerService.ListAgentStatsAsync(filter);

            if (response.IsSuccess)
            {
                _pageCount = response.Data.TotalPages;
                _totalItemCount = response.Data.TotalItems;

                // A null Items list adds no rows, but the page counts above are still updated.
                response.Data.Items?.ForEach(agentStats => AgentStatsList.Add(agentStats));
            }

            // Reached after the await whether IsSuccess is true or false.
            Loading(false);
        }

        private void SelectAgent(AgentStats agentStats)
        {
            // Opens the order list for this agent using the current picker dates, not the range of
            // the last search. The end date is passed through LastMillisecondsOfDay.
            var param = new Tuple<EntityType, long?, string ,DateTime, DateTime>(EntityType.Agent, agentStats.AgentId, agentStats.AgentName, StartDate!.Value, EndDate!.Value.LastMillisecondsOfDay());
            _navigationService.NavigateTo(ViewModelType.OrderList, param);
        }

        private void NavigateMcashPendingHistory(AgentStats agentStats)
        {
            _navigationService.NavigateTo(ViewModelType.McashPendingHistory, agentStats);
        }
        /// <summary>
        /// Targets the same page as NavigateMcashPendingHistory but also passes the agent's
        /// PartnerId as an extra navigation argument.
        /// </summary>
        private void NavigateMcashPendingToPartnerHistory(AgentStats agentStats)
        {
            _navigationService.NavigateTo(ViewModelType.McashPendingHistory, agentStats, agentStats.PartnerId);
        }

        private void EditColumn(DataListType param)
        {
            _navigationService.NavigateTo(ViewModelType.DataGridColumnSetting, param);
        }
    }
}
