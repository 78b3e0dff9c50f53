/*
 * Lists the M-cash adjustment schedulers of one applicant, an agent or a partner, in a popup, and
 * lets the user search, export, create and open them. SetParameters turns the passed Agent or
 * Partner into Target, and OnLoaded runs the first search only once Target exists. Every search
 * validates the manual dates, builds a filter from the selected statuses, categories, period and
 * keyword option, and refills AdjustmentSchedulerList from the payment service. Row commands
 * derive an operation from the scheduler status and check the current user against the sender or
 * receiver before navigating. The same search reruns when a ClosePopup message arrives for this
 * view model's token.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class McashAdjustmentSchedulersViewModel : ManagerViewModelBase
    {
        /// <summary>
        /// Days in the default manual range (today minus 7 to today), and also how far EndDate is
        /// pushed past StartDate when ValidateSearchDate rejects the period.
        /// </summary>
        private const int DefaultManualSearchPeriod = 7;
        /// <summary>
        /// Start of the range for any SearchPeriod value not named in GetSearchDatePeriod's switch.
        /// </summary>
        private readonly DateTime _firstStartedAt = new DateTime(2018, 1, 1);
        private readonly IPaymentService _paymentService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly IAlertService _alertService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Used both as the exported file name and as the analytics action for the export.
        /// </summary>
        private const string DefaultExcelFileName = "M캐시조정정책";
        private ManagerType? _managerType;
        private bool _isLoading;
        private McashApplicant? _target;
        private EmploymentStatus? _agentStatus;
        /// <summary>
        /// Bound as a plain IList for multi-selection. The constructor fills it with a copy of
        /// AdjustmentStatuses, so every status starts selected, and CreateSearchFilter turns it
        /// into strings.
        /// </summary>
        private IList? _selectedStatuses;
        private IList? _selectedCategories;
        private McashAdjustmentSchedulerSearchOption _searchOption;
        private McashAdjustmentSchedulerSearchPeriod _searchPeriod;
        private DateTime _startDate;
        private DateTime _endDate;
        private string? _searchKeyword;
        /// <summary>
        /// Defaults to true along with _isApplicantReceiver. These flags reach the filter only for
        /// a Partner target when SearchOption is None.
        /// </summary>
        private bool _isApplicantSender = true;
        private bool _isApplicantReceiver = true;

        public ManagerType? ManagerType
        {
            get => _managerType;
            set => SetProperty(ref _managerType, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public McashApplicant? Target
        {
            get => _target;
            set => SetProperty(ref _target, value);
        }

        public EmploymentStatus? AgentStatus
        {
            get => _agentStatus;
            set => SetProperty(ref _agentStatus, value);
        }

        public ObservableCollection<McashAdjustmentScheduler> AdjustmentSchedulerList { get; } = new ObservableCollection<McashAdjustmentScheduler>();

        public ObservableCollection<McashMainCategory> Categories { get; } = new ObservableCollection<McashMainCategory>();

        public ObservableCollection<McashAdjustmentStatus> AdjustmentStatuses { get; } = new ObservableCollection<McashAdjustmentStatus>();

        public IList? SelectedStatuses
        {
            get => _selectedStatuses;
            set => SetProperty(ref _selectedStatuses, value);
        }

        public IList? SelectedCategories
        {
            get => _selectedCategories;
            set => SetProperty(ref _selectedCategories, value);
        }

        public IEnumerable<McashAdjustmentSchedulerSearchOption> SearchOptions { get; } = Extensions.Cast<McashAdjustmentSchedulerSearchOption>();

        public McashAdjustmentSchedulerSearchOption SearchOption
        {
            get => _searchOption;
            set => SetProperty(ref _searchOption, value);
        }

        public IEnumerable<McashAdjustmentSchedulerSearchPeriod> SearchPeriods { get; } = Extensions.Cast<McashAdjustmentSchedulerSearchPeriod>();

        public McashAdjustmentSchedulerSearchPeriod SearchPeriod
        {
            get => _searchPeriod;
            set => SetProperty(ref _searchPeriod, value);
        }

        public DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        public DateTime EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }

        public string? SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this needs a Target and a PARTNER manager, plus one
        /// of two cases: an Employed agent target, or a partner target while multi-partner
        /// monitoring is on and the partner's user is not the current user. For example, viewing
        /// one's own partner gives false.
        /// </summary>
        private bool IsCreatable =>
            Target is not null &&
            ManagerType == Domain.Enums.ManagerType.PARTNER &&
            (Target.ApplicantType == McashApplicantType.Agent && AgentStatus == EmploymentStatus.Employed ||
            Target.ApplicantType == McashApplicantType.Partner && _userSettingsService.IsUsedMultiPartnerMonitoring && _userSettingsService.User?.CurrentUser.Id != Target.UserId);

        /// <summary>
        /// 정책 발신인 활성화 여부
        /// </summary>
        public bool IsApplicantSender
        {
            get => _isApplicantSender;
            set => SetProperty(ref _isApplicantSender, value);
        }

        /// <summary>
        /// 정책 수신인 활성화 여부
        /// </summary>
        public bool IsApplicantReceiver
        {
            get => _isApplicantReceiver;
            set => SetProperty(ref _isApplicantReceiver, value);
        }

        #region Command
        private ICommand? _findSchedulersCommand;
        /// <summary>
        /// Created once on first access and cached by ??=. The analytics label joins the period and
        /// option, such as "Manual|SenderName", and then the search runs.
        /// </summary>
        public ICommand FindSchedulersCommand => _findSchedulersCommand ??= new RelayCommand(() =>
        {
            SendGAEvent(AnalyticsEvent.M캐시정책_정책검색, $"{Target?.ApplicantType.GetLocalizedDescription()}_정책검색",
                $"{SearchPeriod}|{SearchOption}");
            FindMcashAdjustmentSchedulers();
        });

        private ICommand? _exportToExcelCommand;
        /// <summary>
        /// Expects the view's DataGrid as the parameter. It is enabled only when rows exist, and
        /// FindMcashAdjustmentSchedulers refreshes this through CommandHelper after each search.
        /// </summary>
        public ICommand ExportToExcelCommand => _exportToExcelCommand ??= new RelayCommand<object>(ExportToExcel, _ => AdjustmentSchedulerList?.Count > 0);

        private ICommand? _createSchedulerCommand;
        /// <summary>
        /// Guarded by IsCreatable, so it stays disabled until Target, AgentStatus and the manager
        /// type allow creation.
        /// </summary>
        public ICommand CreateSchedulerCommand => _createSchedulerCommand ??= new RelayCommand(NavigateToNewScheduler, () => IsCreatable);

        private ICommand? _changeSchedularStatusCommand;
        /// <summary>
        /// Passes no operation, so NavigateToScheduler derives one from the scheduler's current
        /// status.
        /// </summary>
        public ICommand ChangeSchedularStatusCommand => _changeSchedularStatusCommand ??= new RelayCommand<McashAdjustmentScheduler>(scheduler =>
        {
            NavigateToScheduler(scheduler);
        });

        private ICommand? _deleteRequestedSchedulerCommand;
        /// <summary>
        /// Forces DeleteRequested whatever the status. CheckAuthority then applies the same
        /// receiver check used for editing.
        /// </summary>
        public ICommand DeleteRequestedSchedulerCommand => _deleteRequestedSchedulerCommand ??= new RelayCommand<McashAdjustmentScheduler>(scheduler =>
        {
            NavigateToScheduler(scheduler, McashAdjustmentViewOperation.DeleteRequested);
        });
        #endregion

        /// <summary>
        /// Chains to the parameterless constructor first, so dates, categories and selections are
        /// set before the services are stored and the manager type is read.
        /// </summary>
        public McashAdjustmentSchedulersViewModel(IPaymentService paymentService, IUserSettingsService userSettingsService, IAlertService alertService, INavigationService navigationService) : this()
        {
            _paymentService = paymentService;
            _userSettingsService = userSettingsService;
            _alertService = alertService;
            _navigationService = navigationService;

            ManagerType = _userSettingsService.User?.ManagerType;

            // Only messages sent with this exact string token reach the handler. A ClosePopup
            // message reruns the search, so the list reflects changes made in a child popup once
            // it closes.
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, "McashAdjustmentSchedulersViewModel", (r, msg) =>
            {
                if (msg.Type == ViewModelMessageType.ClosePopup)
                {
                    FindMcashAdjustmentSchedulers();
                }
            });
        }

        /// <summary>
        /// Sets the defaults used by both constructors: a manual range ending today, the fixed
        /// category list, every status from the enum, and all of both selections.
        /// </summary>
        public McashAdjustmentSchedulersViewModel()
        {
            StartDate = ServerDateTime.Today.AddDays(-DefaultManualSearchPeriod);
            EndDate = ServerDateTime.Today;

            Categories.Add(McashMainCategory.LEASE);
            Categories.Add(McashMainCategory.RENTAL);
            Categories.Add(McashMainCategory.STATION_FEE);
            Categories.Add(McashMainCategory.COMPENSATION_FOR_DAMAGES);
            Categories.Add(McashMainCategory.FINE);
            Categories.Add(McashMainCategory.ETC);

            // Statuses come from the enum itself, while categories are listed by hand above, so a
            // new category value does not show up without editing this constructor.
            MethodHelper.CreateEnumList<McashAdjustmentStatus>().ForEach(e => AdjustmentStatuses.Add(e));
            SelectedStatuses = new ObservableCollection<McashAdjustmentStatus>(AdjustmentStatuses);
            SelectedCategories = new ObservableCollection<McashMainCategory>(Categories);

            // Sample target and rows appear only in the designer, so the layout can be previewed
            // without services.
            if (IsInDesignMode)
            {
                ManagerType = Domain.Enums.ManagerType.PARTNER;
                Target = new McashApplicant
                {
                    ApplicantType = McashApplicantType.Partner,
                    Name = "디자인지점"
                };
                AdjustmentSchedulerList.Add(new McashAdjustmentScheduler
                {
                    AdjustmentType = McashEntryType.WITHDRAW,
                    MainCategory = McashMainCategory.RENTAL,
                    CreatedAt = DateTime.Now,
                    CreatedBy = "김샘플",
                    ExecutionCount = 1,
                    FirstExecutionDate = DateTime.Now,
                    InstallmentCount = 10,
                    LastExecutionDate = DateTime.Now,
                    MonthlyInterval = ["1", "15", "L"],
                    NextExecutionDate = DateTime.Now,
                    PendingCount = 1,
                    ReceiverInfo = new McashAdjustmentApplicant { ApplicantName = "프라임" },
                    RemainingAdjustmentAmount = 100,
                    SchedulerStatus = McashAdjustmentStatus.IN_PROGRESS,
                    SchedulerTitle = "디자인 정책",
                    SenderInfo = new McashAdjustmentApplicant { ApplicantName = "김샘플" },
                    StartedAt = DateTime.Now,
                    TotalAdjustmentAmount = 1000
                });
                AdjustmentSchedulerList.Add(new McashAdjustmentScheduler
                {
                    AdjustmentType = McashEntryType.DEPOSIT,
                    MainCategory = McashMainCategory.LEASE,
                    CreatedAt = DateTime.Now,
                    CreatedBy = "홍길동",
                    ExecutionCount = 2,
                    FirstExecutionDate = DateTime.Now,
                    InstallmentCount = 12,
                    LastExecutionDate = DateTime.Now,
                    WeeklyInterval = ["1", "3", "7"],
                    NextExecutionDate = DateTime.Now,
                    PendingCount = 2,
                    ReceiverInfo = new McashAdjustmentApplicant { ApplicantName = "샘플물류" },
                    RemainingAdjustmentAmount = 1000,
                    SchedulerStatus = McashAdjustmentStatus.DECLINED,
                    SchedulerTitle = "길동 리스",
                    SenderInfo = new McashAdjustmentApplicant { ApplicantName = "홍길동" },
                    StartedAt = DateTime.Now,
                    TotalAdjustmentAmount = 2000
                });
                AdjustmentSchedulerList.Add(new McashAdjustmentScheduler
                {
                    AdjustmentType = McashEntryType.DEPOSIT,
                    MainCategory = McashMainCategory.LEASE,
                    CreatedAt = DateTime.Now,
                    CreatedBy = "홍길동",
                    ExecutionCount = 2,
                    FirstExecutionDate = DateTime.Now,
                    InstallmentCount = 12,
                    LastExecutionDate = DateTime.Now,
                    WeeklyInterval = ["1", "3", "7"],
                    NextExecutionDate = DateTime.Now,
                    PendingCount = 2,
                    ReceiverInfo = new McashAdjustmentApplicant { ApplicantName = "샘플물류" },
                    RemainingAdjustmentAmount = 1000,
                    SchedulerStatus = McashAdjustmentStatus.UNSETTLED,
                    SchedulerTitle = "길동 리스",
                    SenderInfo = new McashAdjustmentApplicant { ApplicantName = "홍길동" },
                    StartedAt = DateTime.Now,
                    TotalAdjustmentAmount = 2000
                });
            }
        }

        /// <summary>
        /// Null or empty parameters leave the state unchanged. If the first element is neither
        /// Agent nor Partner, Target stays null and OnLoaded does not search. The Id!.Value reads
        /// throw InvalidOperationException when an id is null.
        /// </summary>
        public override void SetParameters(params object[] parameters)
        {
            if (parameters is not { Length: not 0 })
            {
                return;
            }

            if (parameters[0] is Agent agent)
            {
                Target = new McashApplicant
                {
                    PartnerId = agent.Partner.Id!.Value,
                    ApplicantType = McashApplicantType.Agent,
                    UserId = agent.User.Id!.Value,
                    Name = agent.Name
                };
                AgentStatus = agent.EmploymentStatus;
                // The category is removed from the selection as well as from the options.
                // Otherwise the filter would still send a category the agent view cannot show.
                // SelectedCategories is assumed non-null here.
                SelectedCategories!.Remove(McashMainCategory.STATION_FEE);
                Categories.Remove(McashMainCategory.STATION_FEE);
            }
            else if (parameters[0] is Partner partner)
            {
                Target = new McashApplicant
                {
                    PartnerId = partner.Id!.Value,
                    ApplicantType = McashApplicantType.Partner,
                    UserId = partner.User.Id!.Value,
                    Name = partner.Name
                };
            }
        }

        /// <summary>
        /// Skips the search when SetParameters produced no Target, because CreateSearchFilter
        /// dereferences Target.
        /// </summary>
        protected override void OnLoaded()
        {
            if (Target is not null)
            {
                FindMcashAdjustmentSchedulers();
            }
        }

        /// <summary>
        /// async void keeps the command handler fire-and-forget. IsLoading covers the export only
        /// when a DataGrid was passed; any other parameter does nothing.
        /// </summary>
        private async void ExportToExcel(object? obj)
        {
            if (obj is DataGrid grid)
            {
                IsLoading = true;
                SendGAEvent(AnalyticsEvent.M캐시정책_엑셀다운로드, DefaultExcelFileName, Target?.ApplicantType.ToString());

                await ExcelExporter.Export(grid, _alertService, DefaultExcelFileName);

                IsLoading = false;
            }
        }

        /// <summary>
        /// Returns false and corrects the dates instead of searching, so the user has to trigger
        /// the search again. Only the Manual period uses StartDate and EndDate, so the other
        /// periods pass straight through.
        /// </summary>
        private bool ValidateSearchDate()
        {
            if (SearchPeriod != McashAdjustmentSchedulerSearchPeriod.Manual)
            {
                return true;
            }

            if (!MethodHelper.VerifySearchDatePeriod(StartDate, EndDate))
            {
                // Example: StartDate March 1 with a rejected period gives EndDate March 8.
                EndDate = StartDate.AddDays(DefaultManualSearchPeriod);
                return false;
            }

            // When this helper rejects the pair, both dates collapse to one day. A start of the
            // 10th with an end of the 5th makes both the 5th. Otherwise EndDate is moved onto
            // StartDate.
            if (!MethodHelper.VerifySearchDateStartDateGtEndDate(StartDate, EndDate))
            {
                if (_startDate > _endDate)
                {
                    StartDate = EndDate;
                }
                else
                {
                    EndDate = StartDate;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the list before the await, so stale rows never stay next to a new filter.
        /// IsLoading spans the whole request.
        /// </summary>
        private async void FindMcashAdjustmentSchedulers()
        {
            if (!ValidateSearchDate())
            {
                return;
            }

            IsLoading = true;
            AdjustmentSchedulerList.Clear();

            var filter = CreateSearchFilter();
            var response = await _paymentService.FindAdjustmentSchedulersAsync(filter);

            if (response.IsSuccess)
            {
                // A successful response with null Data or a null list leaves the grid empty
                // without any message.
                response.Data?.McashAdjustmentSchedulerInfos?.ForEach(e => AdjustmentSchedulerList.Add(e));
            }
            else
            {
                _alertService.ShowMessage(response.Error?.Message!);
            }

            // The row count changed, so commands such as export must re-evaluate whether they can
            // run.
            CommandHelper.NotifyCanExecuteChanged(this);
            IsLoading = false;
        }

        /// <summary>
        /// Target must already be set. The keyword goes only into the one filter field that matches
        /// SearchOption, and for None the keyword is ignored.
        /// </summary>
        private McashAdjustmentSchedulersFilter CreateSearchFilter()
        {
            var statuses = SelectedStatuses?.ConvertToStringList<McashAdjustmentStatus>();
            var categories = SelectedCategories?.ConvertToStringList<McashMainCategory>();
            var (startAt, endAt) = GetSearchDatePeriod();
            var filter = new McashAdjustmentSchedulersFilter
            {
                ApplicantUserId = Target!.UserId,
                MainCategories = categories,
                ApplicantType = Target.ApplicantType,
                Statuses = statuses,
                StartedAt = startAt,
                EndedAt = endAt,
            };

            switch (SearchOption)
            {
                case McashAdjustmentSchedulerSearchOption.None:
                    // Sender and receiver toggles apply only to partner targets. Agent searches
                    // leave those filter fields unset.
                    if (Target.ApplicantType == McashApplicantType.Partner)
                    {
                        filter.IsApplicantSender = IsApplicantSender;
                        filter.IsApplicantReceiver = IsApplicantReceiver;
                    }
                    break;
                case McashAdjustmentSchedulerSearchOption.SenderName:
                    filter.SenderName = SearchKeyword;
                    break;
                case McashAdjustmentSchedulerSearchOption.ReceiverName:
                    filter.ReceiverName = SearchKeyword;
                    break;
                case McashAdjustmentSchedulerSearchOption.SchedulerName:
                    filter.SchedulerName = SearchKeyword;
                    break;
                case McashAdjustmentSchedulerSearchOption.CreatedByName:
                    filter.CreatedByName = SearchKeyword;
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Every end bound is the day after the last included day, so that day is fully covered.
        /// With today as March 10, Last1Months gives February 10 to March 11, and a Manual range of
        /// March 1 to March 3 gives March 1 to March 4.
        /// </summary>
        private (DateTime StartAt, DateTime EndAt) GetSearchDatePeriod()
        {
            var today = ServerDateTime.Today.AddDays(1);

            return SearchPeriod switch
            {
                McashAdjustmentSchedulerSearchPeriod.Last3Months => (ServerDateTime.Today.AddMonths(-3), today),
                McashAdjustmentSchedulerSearchPeriod.Last1Months => (ServerDateTime.Today.AddMonths(-1), today),
                McashAdjustmentSchedulerSearchPeriod.Manual => (StartDate, EndDate.AddDays(1)),
                _ => (_firstStartedAt, today),
            };
        }

        private void NavigateToNewScheduler()
        {
            // Target is passed as the navigation parameter for a new scheduler. The string names
            // the screen from the applicant type description and the Create operation.
            _navigationService.NavigateTo(ViewModelType.McashAdjustmentSchedulerCreate,
                Target!,
                $"정책_{Target?.ApplicantType.GetLocalizedDescription()}_{McashAdjustmentViewOperation.Create}");
        }

        /// <summary>
        /// When no operation is given, the scheduler's status decides it. A status with no mapping
        /// yields null, and CheckAuthority then rejects it silently, without any alert.
        /// </summary>
        private void NavigateToScheduler(McashAdjustmentScheduler scheduler, McashAdjustmentViewOperation? operation = default)
        {
            operation ??= GetViewOperation(scheduler.SchedulerStatus);

            if (!CheckAuthority(scheduler, operation))
            {
                return;
            }

            _navigationService.NavigateTo(ViewModelType.McashAdjustmentSchedulerCreate,
                scheduler,
                $"정책_{Target?.ApplicantType.GetLocalizedDescription()}_{operation}",
                operation);
        }

        /// <summary>
        /// Maps each handled status to the operation its detail view opens with. For example,
        /// IN_PROGRESS opens as Stop and DECLINED as Recreate.
        /// </summary>
        private static McashAdjustmentViewOperation? GetViewOperation(McashAdjustmentStatus status) =>
            status switch
            {
                McashAdjustmentStatus.IN_PROGRESS => McashAdjustmentViewOperation.Stop,
                McashAdjustmentStatus.STOPPED => McashAdjustmentViewOperation.ResumeOrDelete,
                McashAdjustmentStatus.UNSETTLED => McashAdjustmentViewOperation.AcceptOrDecline,
                McashAdjustmentStatus.DECLINED => McashAdjustmentViewOperation.Recreate,
                _ => null,
            };

        /// <summary>
        /// Stop, ResumeOrDelete, DeleteRequested and Recreate require the current user to be the
        /// receiver. AcceptOrDecline requires the current user to be the sender. Any other value,
        /// null included, returns false without a message.
        /// </summary>
        private bool CheckAuthority(McashAdjustmentScheduler scheduler, McashAdjustmentViewOperation? operation)
        {
            switch (operation)
            {
                case McashAdjustmentViewOperation.Stop:
                case McashAdjustmentViewOperation.ResumeOrDelete:
                case McashAdjustmentViewOperation.DeleteRequested:
                case McashAdjustmentViewOperation.Recreate:
                    return CheckEditAuthority(scheduler);
                case McashAdjustmentViewOperation.AcceptOrDecline:
                    return CheckAcceptanceAuthority(scheduler);
                default:
                    return false;
            }
        }

        private bool CheckEditAuthority(McashAdjustmentScheduler scheduler)
        {
            // Compares against the signed-in user's id. A mismatch shows the authority error and
            // blocks navigation.
            if (scheduler.ReceiverInfo.ApplicantUserId != _userSettingsService.User?.CurrentUser.Id)
            {
                _alertService.ShowError(Resources.mcash_adjustment_scheduler_authority_error);
                return false;
            }

            return true;
        }

        private bool CheckAcceptanceAuthority(McashAdjustmentScheduler scheduler)
        {
            // Same check as editing, but against SenderInfo and with its own error text.
            if (scheduler.SenderInfo.ApplicantUserId != _userSettingsService.User?.CurrentUser.Id)
            {
                _alertService.ShowError(Resources.mcash_adjustment_scheduler_acceptance_authority_error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Analytics go out as a messenger message, so this class does not depend on the analytics
        /// sender directly.
        /// </summary>
        private void SendGAEvent(AnalyticsEvent category, string action, string? label = default)
        {
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(category, action, label));
        }
    }
}
