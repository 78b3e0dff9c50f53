/*
 * Shows paged M-cash entries for one applicant, filtered by date range, status and main category,
 * and can export the loaded grid to Excel. The applicant is the partner or agent passed to
 * SetParameters, or else the signed-in manager's own partner. A search snapshots the chosen dates
 * and reloads from the first page. Scrolling to the end fetches the next page using the same
 * snapshot. The paging counters are shared with MethodHelper.VerifyPage, which can change them by
 * reference and can also cancel a request.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class McashHistoryViewModel : ManagerViewModelBase
    {
        private const string DefaultExcelFileName = "M캐시내역";

        private readonly IPaymentService _paymentService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly IAlertService _alertService;

        /// <summary>
        /// Paging state: UpdateMcashHistory fills the totals from each response, and VerifyPage
        /// reads and adjusts them before every request.
        /// </summary>
        private int _totalPages;
        private int _page;
        private int _totalItems;

        // 파트너 화면에서 상세보기 진입시
        private long? _partnerId;

        // 기사 화면에서 상세보기 진입시
        private long? _agentId;

        // DateTime 원본 값
        private DateTime? _orgStartDate;
        /// <summary>
        /// SearchMcashHistory fills both fields, and every later page request reuses them. Moving
        /// the date pickers therefore has no effect on results until the next search.
        /// </summary>
        private DateTime? _orgEndDate;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(McashHistoryViewModel));

        private bool _isUpdating;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private string _targetTitle;
        private string _targetName;
        private IList _selectedStatuses;
        private IList _selectedCategories;

        public bool IsUpdating
        {
            get => _isUpdating;
            set => SetProperty(ref _isUpdating, value);
        }

        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                // A date that matches the current one, or that fails MethodHelper.VerifySearchDate
                // against the other end of the range, is silently dropped, and no change
                // notification is raised.
                if (_startDate != value && MethodHelper.VerifySearchDate(value, EndDate))
                {
                    SetProperty(ref _startDate, value);
                }
            }
        }

        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                if (_endDate != value && MethodHelper.VerifySearchDate(StartDate, value))
                {
                    SetProperty(ref _endDate, value);
                }
            }
        }

        public string TargetTitle
        {
            get => _targetTitle;
            set => SetProperty(ref _targetTitle, value);
        }

        public string TargetName
        {
            get => _targetName;
            set => SetProperty(ref _targetName, value);
        }

        public ObservableCollection<McashEntryStatus> EntryStatuses { get; }

        public IList SelectedStatuses
        {
            get => _selectedStatuses;
            set => SetProperty(ref _selectedStatuses, value);
        }

        public ObservableCollection<McashMainCategory> McashCategories { get; private set; }

        public IList SelectedCategories
        {
            get => _selectedCategories;
            set => SetProperty(ref _selectedCategories, value);
        }

        #region Commands

        private ICommand _searchMcashHistoryCommand;

        public ICommand SearchMcashHistoryCommand =>
            _searchMcashHistoryCommand ?? (_searchMcashHistoryCommand = new RelayCommand(SearchMcashHistory));

        private ICommand _scrollToEndCommand;

        public ICommand ScrollToEndCommand =>
            _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(ScrollToEnd));

        private ICommand _exportToExcelCommand;

        /// <summary>
        /// The command is enabled only while results are loaded. UpdateMcashHistory re-raises
        /// CanExecuteChanged through CommandHelper after each load.
        /// </summary>
        public ICommand ExportToExcelCommand =>
            _exportToExcelCommand ?? (_exportToExcelCommand = new RelayCommand<object>(ExportToExcel,
                _ => McashHistoryList?.Count > 0));

        #endregion Commands

        /// <summary>
        /// Because of : this(), the parameterless constructor runs first, so the dates, status
        /// lists and category lists are set before the services are stored.
        /// </summary>
        public McashHistoryViewModel(IPaymentService paymentService, IUserSettingsService userSettingsService,
            IAlertService alertService) : this()
        {
            _paymentService = paymentService;
            _userSettingsService = userSettingsService;
            _alertService = alertService;
        }

        public ObservableCollection<McashEntry> McashHistoryList { get; } = new ObservableCollection<McashEntry>();

        public McashHistoryViewModel()
        {
            // Both ends default to today on the server clock and pass through the setters' date
            // checks.
            StartDate = ServerDateTime.Today;
            EndDate = ServerDateTime.Today;

            // EntryStatuses holds every value that Extensions.Cast yields for the enum. Partner
            // categories are the default and can be replaced in SetParameters.
            EntryStatuses = new ObservableCollection<McashEntryStatus>(Extensions.Cast<McashEntryStatus>());
            McashCategories = McashCategoryProvider.GetPartnerCategories();

            if (IsInDesignMode)
            {
                TargetTitle = "기사명";
                TargetName = "홍길동";

                for (var i = 0; i < 15; i++)
                {
                    var entry = new McashEntry
                    {
                        ReferenceNumber = "20160503170631#6709",
                        CreatedAt = DateTime.Now,
                        TransactionCompletedAt = DateTime.Now,
                        Description = "비고",
                        EntryType = (McashEntryType) (i % 2),
                        MainCategory = (McashMainCategory) (i % 13),
                        Status = (McashEntryStatus) (i % 4),
                        Amount = i * 1000,
                        ApplicantName = "홍길동",
                        CorrespondingName = "부탁해",
                        RequesterUsername = "신청인"
                    };
                    McashHistoryList.Add(entry);
                }

                SelectedCategories = new System.Collections.Generic.List<McashMainCategory> {McashMainCategory.EI_PAYMENT};
                SelectedStatuses = new System.Collections.Generic.List<McashEntryStatus> {McashEntryStatus.COMPLETED};
            }
            else
            {
                // Outside the designer every status and category starts selected, so the first
                // search is unfiltered on those two fields.
                SelectedStatuses = new ObservableCollection<McashEntryStatus>(EntryStatuses);
                SelectedCategories = new ObservableCollection<McashMainCategory>(McashCategories);
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                return;
            }

            // An agent switches the category list to agent categories and reselects all of them. A
            // partner keeps the partner categories set in the constructor.
            if (parameters[0] is Agent agent)
            {
                _agentId = agent.User.Id;
                TargetTitle = Resources.agent_activity_name;
                TargetName = agent.Name;

                McashCategories = McashCategoryProvider.GetAgentCategories();
                SelectedCategories = new ObservableCollection<McashMainCategory>(McashCategories);
            }
            else if (parameters[0] is Partner partner)
            {
                _partnerId = partner.User.Id;
                TargetTitle = Resources.partner_name;
                TargetName = partner.Name;
            }

            // Dates are read only when at least three parameters are given. They are written to
            // the backing fields directly, which bypasses the setters' equality and range checks,
            // so PropertyChanged is raised by hand.
            if (parameters.Length > 2)
            {
                if (parameters[1] is DateTime start)
                {
                    _startDate = start;
                    OnPropertyChanged(nameof(StartDate));
                }

                if (parameters[2] is DateTime end)
                {
                    _endDate = end;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        protected override void OnLoaded()
        {
            // 정산 화면에서 진입한 경우
            if (_partnerId != null || _agentId != null)
            {
                SearchMcashHistory();
            }
        }

        private void SearchMcashHistory()
        {
            // The current dates are copied for paging, then the list is cleared and reloaded from
            // the first page.
            _orgStartDate = StartDate;
            _orgEndDate = EndDate;
            UpdateMcashHistory(true);
        }

        private void ScrollToEnd()
        {
            // Called without clear, so the next page is appended to the rows already shown.
            UpdateMcashHistory();
        }

        private async void ExportToExcel(object obj)
        {
            // The command parameter must be the DataGrid itself; any other object makes the call a
            // no-op.
            if (!(obj is DataGrid dataGrid))
            {
                return;
            }

            IsUpdating = true;
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.LocalExcelExport, DefaultExcelFileName));
            await ExcelExporter.Export(dataGrid, _alertService, DefaultExcelFileName);
            IsUpdating = false;
        }

        private async void UpdateMcashHistory(bool clear = false)
        {
            // VerifyPage may reset or advance _page and _totalPages through ref, and returns false
            // when no request should be made.
            if (!MethodHelper.VerifyPage(ref _totalPages, ref _page, _totalItems, clear))
            {
                return;
            }

            IsUpdating = true;

            var statuses = SelectedStatuses?.ConvertToStringList<McashEntryStatus>();
            var categories = SelectedCategories?.ConvertToStringList<McashMainCategory>();
            // The full category list of the current screen (partner or agent) is sent beside the
            // selection.
            var allMainCategories = McashCategories.ConvertToStringList<McashMainCategory>();
            if (clear)
            {
                // The list is cleared before the await, so a failed reload leaves it empty rather
                // than showing stale rows.
                McashHistoryList.Clear();
            }

            var entries = await GetEntries(statuses, categories, allMainCategories);
            // On failure GetEntries returns null, and the paging totals keep their previous
            // values.
            if (entries != null)
            {
                _totalPages = entries.TotalPages;
                _totalItems = entries.TotalItems;
                entries.Entries?.ForEach(e => { McashHistoryList.Add(e); });
            }

            CommandHelper.NotifyCanExecuteChanged(this);
            IsUpdating = false;
        }

        private async Task<McashEntries> GetEntries(System.Collections.Generic.List<string> statuses, System.Collections.Generic.List<string> categories, System.Collections.Generic.List<string> allMainCategories)
        {
            // LastMillisecondsOfDay stretches the end date to the end of that day, so an end date
            // of the 3rd includes every entry completed on the 3rd.
            var userSearch = new McashEntriesFilter
            {
                ApplicantUserId = GetApplicantUserId(),
                StartDate = _orgStartDate,          // M캐시 검색 조건 - 검색기준 : 거래완료일, 결제일자 측정을 위해 UTC 변경하지 않음
                EndDate = _orgEndDate.Value.LastMillisecondsOfDay(),       // M캐시 검색 조건 - 검색기준 : 거래완료일, 결제일자 측정을 위해 UTC 변경하지 않음
                Statuses = statuses,
                MainCategories = categories,
                AllMainCategories = allMainCategories,
                Page = _page,
                Size = DefaultPageSize
            };

            var response = await _paymentService.FindMcashEntriesAsync(userSearch);
            // A failed response becomes null without any message to the user.
            return response.IsSuccess ? response.Data : null;
        }

        /// <summary>
        /// Priority is partner, then agent, then the signed-in manager.
        /// </summary>
        private long? GetApplicantUserId()
        {
            // 가맹점 - M캐시 내역 > 가맹점 클릭
            if (_partnerId != null)
            {
                return _partnerId;
            }

            // 기사관리 - M캐시 내역 클릭
            if (_agentId != null)
            {
                return _agentId;
            }

            // M캐시 내역 화면에서 직접 조회
            var me = _userSettingsService.User;
            // An operator searches as its parent partner's user, and a partner searches as itself.
            switch (me.ManagerType)
            {
                case ManagerType.OPERATOR:
                    return me.Operator.Partner.User.Id;
                case ManagerType.PARTNER:
                    return me.Partner.User.Id;
            }

            // For any other manager type no applicant is set on the filter.
            return null;
        }
    }
}
