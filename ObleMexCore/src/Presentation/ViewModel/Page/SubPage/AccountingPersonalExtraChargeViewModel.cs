/*
 * Loads paged personal extra charge histories for the accounting page, filtered by a date range
 * and a cargo owner. Initialize fills the cargo owner choices and selects the all entry. The
 * Search command validates the dates, then clears Histories and reloads it. The scroll-to-end
 * command appends the next page. Page count, page index and total item count persist in fields
 * between calls, and MethodHelper.VerifyPage receives them to decide whether a request is made.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    /// <summary>
    ///     정산 페이지 - 개인할증누적금
    /// </summary>
    public class AccountingPersonalExtraChargeViewModel : ManagerViewModelBase
    {
        private readonly IAgentPersonalExtraChargeService _personalExtraChargeService;
        /// <summary>
        /// Passed as the period limit to MethodHelper.VerifySearchDate, which only the Search
        /// command calls.
        /// </summary>
        private const int DefaultSearchPeriod = 31;

        /// <summary>
        /// Paging state shared by every search. The service response overwrites _pageCount and
        /// _totalItemCount, and VerifyPage may change _pageCount and _pageIndex through its ref
        /// parameters.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;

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

        private string _selectedCargoOwner;
        public string SelectedCargoOwner
        {
            get => _selectedCargoOwner;
            set => SetProperty(ref _selectedCargoOwner, value);
        }

        public ObservableCollection<AgentPersonalExtraChargeHistory> Histories { get; } = new ObservableCollection<AgentPersonalExtraChargeHistory>();
        public ObservableCollection<string> CargoOwnerNames { get; } = new ObservableCollection<string>();

        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get { return _searchCommand ?? (_searchCommand = new RelayCommand(SearchHistories)); }
        }

        private ICommand _scrollToEndCommand;
        /// <summary>
        /// Calls SearchHistoriesAsync with clear set to false, so results are appended and only the
        /// null date check applies.
        /// </summary>
        public ICommand ScrollToEndCommand =>
            _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(async () => await SearchHistoriesAsync(false)));


        public AccountingPersonalExtraChargeViewModel(IAgentPersonalExtraChargeService personalExtraChargeService)
        {
            _personalExtraChargeService = personalExtraChargeService;

            // Both dates start at ServerDateTime.Today, giving a one-day range.
            StartDate = ServerDateTime.Today;
            EndDate = ServerDateTime.Today;
        }

        public AccountingPersonalExtraChargeViewModel()
        {
            if (IsInDesignMode)
            {
                Histories.Add(new AgentPersonalExtraChargeHistory
                {
                    ApplicantOrderChannel = "요기요",
                    AgentActivityName = "김철수",
                    AgentAssignedStoreCount = 8,
                    AgentPersonalExtraChargeTotalAmount = 8800,
                    EmploymentStatus = global::ObleMex.Core.Domain.Enums.EmploymentStatus.Employed,
                    AgentPersonalExtraChargeActive = true,
                    AgentPersonalExtraChargeAmount = 1000
                });

                Histories.Add(new AgentPersonalExtraChargeHistory
                {
                    ApplicantOrderChannel = "요기요",
                    AgentActivityName = "박길동",
                    AgentAssignedStoreCount = 36,
                    AgentPersonalExtraChargeTotalAmount = 36000,
                    EmploymentStatus = global::ObleMex.Core.Domain.Enums.EmploymentStatus.LeaveOfAbsence,
                    AgentPersonalExtraChargeActive = false,
                    AgentPersonalExtraChargeAmount = 1000
                });

                EndDate = DateTime.Now;
                StartDate = EndDate?.AddMonths(-1);

                CargoOwnerNames.Add(Properties.Resources.all);
                SelectedCargoOwner = CargoOwnerNames[0];
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// Each call appends to the list, which ends up holding the all entry first and then the
        /// service's cargo owners in their order, so a second call would add everything again. If
        /// CargoOwners is null, only the all entry is offered.
        /// </summary>
        public void Initialize()
        {
            CargoOwnerNames.Add(Properties.Resources.all);
            SelectedCargoOwner = Properties.Resources.all;
            _personalExtraChargeService.CargoOwners?.ForEach(e => CargoOwnerNames.Add(e));
        }

        /// <summary>
        /// A failed VerifySearchDate check returns before the paging state or Histories change.
        /// Otherwise the search runs with clear set to true.
        /// </summary>
        private async void SearchHistories()
        {
            if (!MethodHelper.VerifySearchDate(StartDate, EndDate, DefaultSearchPeriod))
            {
                return;
            }

            await SearchHistoriesAsync(true);
        }

        private async Task SearchHistoriesAsync(bool clear)
        {
            // MakeFilter reads StartDate.Value and EndDate.Value, so both must be set before any
            // filter is built.
            if (StartDate == null || EndDate == null)
            {
                return;
            }

            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear, 0))
            {
                return;
            }

            Loading(true);

            var filter = MakeFilter();

            // The clear happens after VerifyPage and before the await, so the old rows are gone
            // while the request is in flight.
            if (clear)
            {
                Histories.Clear();
            }

            var historiesResponse = await _personalExtraChargeService.FindCargoOwnersHistoriesAsync(filter);
            // On failure the paging fields keep their values, and the list stays as it was after
            // the optional clear.
            if (historiesResponse.IsSuccess)
            {
                _pageCount = historiesResponse.Data.TotalPages;
                _totalItemCount = historiesResponse.Data.TotalItems;
                historiesResponse.Data.Items?.ForEach(e => Histories.Add(e));
            }

            Loading(false);
        }

        private AgentPersonalExtraChargeHistoriesFilter MakeFilter()
        {
            // The all entry is sent as an empty string and any other choice by its name. EndDate
            // goes through LastMillisecondsOfDay, and the page size comes from DefaultPageSize.
            // For example, choosing the all entry with both dates on the same day sends that day
            // with an empty owner name.
            var filter = new AgentPersonalExtraChargeHistoriesFilter
            {
                StartDate = StartDate.Value,
                EndDate = EndDate.Value.LastMillisecondsOfDay(),
                Page = _pageIndex,
                Size = DefaultPageSize,
                CargoOwnerName = SelectedCargoOwner == Properties.Resources.all ? string.Empty : SelectedCargoOwner
            };

            return filter;
        }
    }
}
