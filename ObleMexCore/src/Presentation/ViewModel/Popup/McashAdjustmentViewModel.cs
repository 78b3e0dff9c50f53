/*
 * Runs the popup that creates, views and manages an mcash adjustment scheduler for agents or
 * partners. SetParameters decides the mode from its first argument: a stored domain scheduler
 * opens read-only, while an applicant or an applicant type opens an editable draft. In each mode
 * it builds the presentation Scheduler that the bound fields and commands then edit. Create sends
 * a converted copy of that Scheduler to IPaymentService; stop, resume, accept and delete act on
 * its Id. IsUpdating gates all server commands, and each finished server call closes the popup
 * through the navigation service. Analytics events are published on the weak reference messenger.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;
using McashAdjustmentScheduler = ObleMex.Core.Presentation.Model.McashAdjustmentScheduler;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// <see cref="McashAdjustmentViewModel"/> provides a properties and commands to manage mcash adjustment.
    /// </summary>
    public class McashAdjustmentViewModel : ManagerViewModelBase
    {
        private readonly IPaymentService _paymentService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Second SetParameters argument, kept as text; it becomes the analytics label when the
        /// popup opens and after a successful create.
        /// </summary>
        private string _entry;
        private McashApplicantType _applicantType;
        private McashAdjustmentViewOperation _operation;
        private string _title;
        private string _subtitle;
        private bool _editable;
        /// <summary>
        /// Set while a server call is in flight. Every command except the two navigation commands
        /// and SelectMainCategoryCommnad uses !IsUpdating as its CanExecute.
        /// </summary>
        private bool _isUpdating;
        private bool _canSelectTargets;
        private McashAdjustmentScheduler _scheduler;
        /// <summary>
        /// Each command is built on first access through ??= and then reused, so bindings always
        /// see the same instance.
        /// </summary>
        private ICommand _navigateTipCommand;
        private ICommand _navigateMcashAdjustmentTargetAgentsCommand;
        private ICommand _selectMainCategoryCommnad;
        private ICommand _createCommand;
        private ICommand _stopCommand;
        private ICommand _resumeCommand;
        private ICommand _deleteCommand;
        private ICommand _recreateCommand;
        private ICommand _acceptCommand;

        #region [PROPERTIES]

        /// <summary>
        /// Gets the instance of <see cref="MultiPartnerMonitoringFilter"/> that determines the initial selection of the partner.
        /// </summary>
        public MultiPartnerMonitoringFilter MultiMonitoringFilter { get; private set; }

        /// <summary>
        /// Gets the type of <see cref="McashApplicantType"/> representing the payment target and participant.
        /// </summary>
        public McashApplicantType ApplicantType
        {
            get => _applicantType;
            set => SetProperty(ref _applicantType, value);
        }

        /// <summary>
        /// Gets the type of <see cref="McashAdjustmentViewOperation"/> for this view.
        /// </summary>
        public McashAdjustmentViewOperation Operation
        {
            get => _operation;
            set => SetProperty(ref _operation, value);
        }

        /// <summary>
        /// Gets the title description for this viewmodel.
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Gets the subtitle description for this viewmodel.
        /// </summary>
        public string Subtitle
        {
            get => _subtitle;
            set => SetProperty(ref _subtitle, value);
        }

        /// <summary>
        /// Gets a value representing whether this viewmodel can be edit.
        /// </summary>
        public bool Editable
        {
            get => _editable;
            set => SetProperty(ref _editable, value);
        }

        /// <summary>
        /// Gets a value representing whether this viewmodel is in updating process.
        /// </summary>
        public bool IsUpdating
        {
            get => _isUpdating;
            set
            {
                // SetProperty returns true only when the value really changes. CommandHelper is
                // therefore asked to refresh command states only on a change, so buttons enable or
                // disable as a request starts and ends.
                if (SetProperty(ref _isUpdating, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// Gets a value representing whether this viewmodel can select target agents.
        /// </summary>
        public bool CanSelectTargets
        {
            get => _canSelectTargets;
            set => SetProperty(ref _canSelectTargets, value);
        }

        /// <summary>
        /// Gets the <see cref="McashAdjustmentScheduler"/> instance associated with this viewmodel.
        /// </summary>
        public McashAdjustmentScheduler Scheduler
        {
            get => _scheduler;
            set => SetProperty(ref _scheduler, value);
        }

        /// <summary>
        /// Gets the <see cref="IMcashAdjustmentSchedule"/> collection containing adjustment schedule options.
        /// </summary>
        public ObservableCollection<IMcashAdjustmentSchedule> McashAdjustmentSchedules { get; } = [];

        /// <summary>
        /// Gets the <see cref="McashMainCategory"/> collection containing main category options.
        /// </summary>
        public ObservableCollection<McashMainCategory> McashCategories { get; } = [];

        /// <summary>
        /// Gets the <see cref="McashSubcategory"/> collection containing subcategory options.
        /// </summary>
        public ObservableCollection<McashSubcategory> McashSubcategories { get; } = [];

        #endregion

        #region [COMMANDS]

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for navigating to the mcash adjustment tip page.
        /// </summary>
        public ICommand NavigateTipCommand
            => _navigateTipCommand ??= new RelayCommand(NavigateToTip);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for navigating to the target agents selection page.
        /// </summary>
        public ICommand NavigateMcashAdjustmentTargetAgentsCommand
            => _navigateMcashAdjustmentTargetAgentsCommand ??= new RelayCommand(NavigateToMcashAdjustmentTargetAgents);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for selecting main category command.
        /// </summary>
        public ICommand SelectMainCategoryCommnad
            => _selectMainCategoryCommnad ??= new RelayCommand<McashMainCategory>(SetMcashSubcategories);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for creating new mcash adjustment scheduler.
        /// </summary>
        public ICommand CreateCommand
            => _createCommand ??= new AsyncRelayCommand(CreateSchedulerAsync, () => !IsUpdating);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for stopping mcash adjustment scheduler command.
        /// </summary>
        public ICommand StopCommand
            => _stopCommand ??= new AsyncRelayCommand(StopSchedulerAsync, () => !IsUpdating);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for resuming mcash adjustment scheduler command.
        /// </summary>
        public ICommand ResumeCommand
            => _resumeCommand ??= new AsyncRelayCommand(ResumeSchedulerAsync, () => !IsUpdating);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for deleting mcash adjustment scheduler command.
        /// </summary>
        public ICommand DeleteCommand
            => _deleteCommand ??= new AsyncRelayCommand(DeleteSchedulerAsync, () => !IsUpdating);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for recreating new mcash adjustment scheduler.
        /// </summary>
        public ICommand RecreateCommand
            => _recreateCommand ??= new RelayCommand(RecreateScheduler, () => !IsUpdating);

        /// <summary>
        /// Gets the <see cref="ICommand"/> instance for accepting/declining mcash adjustment scheduler command.
        /// </summary>
        public ICommand AcceptCommand
            => _acceptCommand ??= new AsyncRelayCommand<bool>(AcceptSchedulerAsync, _ => !IsUpdating);

        #endregion

        /// <summary>
        /// Initializes a new instance of <see cref="McashAdjustmentViewModel"/> class.
        /// </summary>
        /// <param name="paymentService">The implementation of <see cref="IPaymentService"/>.</param>
        /// <param name="userSettingsService">The implementation of <see cref="IUserSettingsService"/>.</param>
        /// <param name="navigationService">The implementation of <see cref="INavigationService"/>.</param>
        /// <param name="apiErrorService">The implementation of <see cref="IApiErrorService"/>.</param>
        /// <param name="alertService">The implementation of <see cref="IAlertService"/>.</param>
        public McashAdjustmentViewModel(
            IPaymentService paymentService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService,
            IApiErrorService apiErrorService,
            IAlertService alertService) : this()
        {
            // The this() chain runs first. The option collections and the editable Create defaults
            // already exist when the services are stored.
            _paymentService = paymentService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _apiErrorService = apiErrorService;
            _alertService = alertService;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="McashAdjustmentViewModel"/> class for design-time.
        /// </summary>
        public McashAdjustmentViewModel()
        {
            // Editable starts true and only SetScheduler clears it, so every mode except viewing a
            // stored scheduler is editable. RecreateScheduler sets it back to true.
            Editable = true;
            Operation = McashAdjustmentViewOperation.Create;

            // The order matters. Index 0, the weekly option, is the default schedule in
            // SetParameters and SetScheduler.
            McashAdjustmentSchedules.Add(McashAdjustmentScheduleHelper.CreateSchedule(McashAdjustmentInterval.Weekly));
            McashAdjustmentSchedules.Add(McashAdjustmentScheduleHelper.CreateSchedule(McashAdjustmentInterval.Monthly));

            // McashCategories[0], LEASE, is the default main category of every new draft in
            // SetParameters.
            McashCategories.Add(McashMainCategory.LEASE);
            McashCategories.Add(McashMainCategory.RENTAL);
            McashCategories.Add(McashMainCategory.COMPENSATION_FOR_DAMAGES);
            McashCategories.Add(McashMainCategory.FINE);
            McashCategories.Add(McashMainCategory.ETC);

            CanSelectTargets = true;

            // Sample data shown only by the designer. Services are null in this path, so nothing
            // here calls them.
            if (IsInDesignMode)
            {
                Title = string.Format(Resources.mcash_adjustment_scheduler_title_format, "기사", "생성");
                Subtitle = $"{Resources.mcash_adjustment_scheduler_subtitle} {Resources.settings}";

                Scheduler = new AgentMcashAdjustmentScheduler();
                ApplicantType = McashApplicantType.Agent;
                Scheduler.StartsAt = ServerDateTime.Today;

                Scheduler.MainCategory = McashCategories[0];
                Scheduler.Schedule = McashAdjustmentSchedules[0];
                Scheduler.InstallmentCount = 12;
                Scheduler.PendingCount = 3;
                Scheduler.ExecutionCount = 10;
                Scheduler.Status = McashAdjustmentStatus.IN_PROGRESS;
                Scheduler.Senders.Add(new McashApplicant { Name = "카트라이더" });
                Scheduler.Senders.Add(new McashApplicant { Name = "샘플라이더" });
                Scheduler.Receiver = new McashApplicant { Name = "샘플지점" };
                // The subcategory list has to be filled before a subcategory is picked, because
                // SetMcashSubcategories resets Subcategory.
                SetMcashSubcategories(McashCategories[0]);
                Scheduler.Subcategory = McashSubcategory.Etc;

                MultiMonitoringFilter = new MultiPartnerMonitoringFilter(null, true, MultiPartnerInitializationMode.FirstSelected);
            }
        }

        /// <inheritdoc/>
        public override void SetParameters(params object[] parameters)
        {
            // Null or empty parameters fall to the else branch and throw, so callers must pass at
            // least the mode argument.
            if (parameters != null && parameters.Length > 0)
            {
                //
                // mcash adjustment scheduler float open from main mcash adjustment page
                if (parameters[0] is Domain.Model.McashAdjustmentScheduler scheduler)
                {
                    // Stored scheduler: the popup becomes read-only and copies the server data.
                    // The optional third argument can change Operation.
                    SetScheduler(scheduler);

                    // The third argument is matched through its ToString text, so an enum value or
                    // its name both parse. For example, a passed McashAdjustmentViewOperation
                    // value becomes its name and parses back to the same value. If no match is
                    // found, Operation keeps Create from the constructor.
                    if (parameters.Length > 2 && Enum.TryParse(parameters[2].ToString(), out McashAdjustmentViewOperation operation))
                    {
                        Operation = operation;
                    }
                }
                //
                // open from agent management page
                else if (parameters[0] is McashApplicant applicant)
                {
                    // Single applicant: that applicant is the only sender and the date starts
                    // today. CanSelectTargets is false, so the sender list cannot be changed from
                    // this popup.
                    Scheduler = McashAdjustmentSchedulerFactory.CreateScheduler(applicant.ApplicantType);
                    Scheduler.Senders.Add(applicant);
                    Scheduler.StartsAt = ServerDateTime.Today;

                    Scheduler.MainCategory = McashCategories[0];
                    SetMcashSubcategories(McashCategories[0]);

                    ApplicantType = applicant.ApplicantType;

                    CanSelectTargets = false;
                }
                //
                // open from settlement management page
                else if (parameters[0] is McashApplicantType type)
                {
                    // Applicant type only: a draft is created with no senders. The user picks
                    // targets through the target page, or through the partner filter for partners.
                    ApplicantType = type;
                    Scheduler = McashAdjustmentSchedulerFactory.CreateScheduler(type);
                    Scheduler.StartsAt = ServerDateTime.Today;

                    Scheduler.MainCategory = McashCategories[0];
                    SetMcashSubcategories(McashCategories[0]);
                }
                //
                // param is not matched
                else
                {
                    // Any other first argument type is rejected before Scheduler is used below,
                    // since the code that follows depends on it.
                    throw new ArgumentException("No parameters were provided for setting McashApplicantType.", nameof(parameters));
                }

                //
                // second param is the entrypoint of this page
                if (parameters.Length > 1)
                {
                    // The entry text goes with the open event. Its action label depends on
                    // Editable, which the branch above has already set.
                    _entry = parameters[1].ToString();
                    SendGAEvent(Editable ? "열기_설정" : "열기_조회", _entry);
                }
            }
            else
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            //
            // setup the page according to the edit mode
            if (Editable)
            {
                // default schedule setting
                Scheduler.Schedule = McashAdjustmentSchedules[0];

                // Only drafts reach this point, because a stored scheduler cleared Editable. The
                // draft also gets the first schedule option as its default.
                SetEditableTitle();

                // The receiver of a new scheduler is always the signed-in partner, built from the
                // user settings. A missing partner throws before Receiver is set.
                var partner = _userSettingsService.User.Partner;

                if (partner == null)
                    throw new NullReferenceException(nameof(Partner));

                // set the receiver information to my name
                Scheduler.Receiver = new McashApplicant
                {
                    UserId = partner.User.Id.Value,
                    ApplicantType = McashApplicantType.Partner,
                    Name = partner.Name,
                };
            }
            else
            {
                // The read-only title uses the same format as the editable one. Only the action
                // word differs, lookup instead of addition.
                Title = string.Format(Resources.mcash_adjustment_scheduler_title_format,
                    ApplicantType.GetLocalizedDescription(),
                    Resources.lookup
                );

                Subtitle = $"{Resources.mcash_adjustment_scheduler_subtitle} {Resources.detail_lookup}";
            }

            //
            // initialize monitoring filter to select the already applied users
            if (ApplicantType == McashApplicantType.Partner)
            {
                // Partner schedulers pick their senders through a multi-partner filter. It starts
                // with no selection, and its selection becomes Senders in CreateSchedulerAsync.
                MultiMonitoringFilter = MethodHelper.CreateMultiPartnerMonitoringFilter(
                    _userSettingsService,
                    MultiPartnerInitializationMode.None,
                    false
                );

                // For a stored scheduler or a preset applicant, the filter preselects the existing
                // senders by their user ids.
                if (Scheduler.Senders.Count > 0)
                    MultiMonitoringFilter.SelectPartners(Scheduler.Senders.UserIdList);
            }
        }

        /// <summary>
        /// Shared by SetParameters and RecreateScheduler. ApplicantType must already be set,
        /// because its localized description fills the title.
        /// </summary>
        private void SetEditableTitle()
        {
            Title = string.Format(
                Resources.mcash_adjustment_scheduler_title_format,
                ApplicantType.GetLocalizedDescription(),
                Resources.addition
            );

            Subtitle = $"{Resources.mcash_adjustment_scheduler_subtitle} {Resources.settings}";
        }

        private void NavigateToTip()
        {
            // The analytics label is the applicant type name, for example Agent or Partner.
            _navigationService.NavigateTo(ViewModelType.McashAdjustmentTip);
            SendGAEvent("팁열기", ApplicantType.ToString());
        }

        private void NavigateToMcashAdjustmentTargetAgents()
        {
            // The handler replaces Senders with any agent list sent under this token. It is only
            // registered while NavigateTo runs.
            WeakReferenceMessenger.Default.Register<List<McashAdjustmentTargetAgent>, string>(this, nameof(McashAdjustmentViewModel), (r, agents) =>
            {
                SetSenders(agents);
            });

            _navigationService.NavigateTo(ViewModelType.McashAdjustmentTargetAgents, Scheduler.Senders);
            // The handler is removed right after navigation returns. This also lets a later click
            // register again without a duplicate registration under the same token.
            WeakReferenceMessenger.Default.Unregister<List<McashAdjustmentTargetAgent>, string>(this, nameof(McashAdjustmentViewModel));
        }

        /// <summary>
        /// Converts a server scheduler into the read-only presentation model. Because Editable is
        /// cleared first, SetMcashSubcategories below does not auto-select a subcategory.
        /// </summary>
        private void SetScheduler(Domain.Model.McashAdjustmentScheduler source)
        {
            if (source == null)
                return;

            Editable = false;

            // The factory picks the presentation subtype from the sender's applicant type. The
            // stored data always has exactly one sender.
            Scheduler = McashAdjustmentSchedulerFactory.CreateScheduler(source.SenderInfo.ApplicantType);

            Scheduler.Id = source.Id;
            Scheduler.Senders.Add(new McashApplicant
            {
                UserId = source.SenderInfo.ApplicantUserId,
                ApplicantType = source.SenderInfo.ApplicantType,
                Name = source.SenderInfo.ApplicantName
            });

            Scheduler.Receiver = new McashApplicant
            {
                UserId = source.ReceiverInfo.ApplicantUserId,
                ApplicantType = source.ReceiverInfo.ApplicantType,
                Name = source.ReceiverInfo.ApplicantName
            };

            ApplicantType = source.SenderInfo.ApplicantType;
            CanSelectTargets = false;

            Scheduler.Status = source.SchedulerStatus;
            Scheduler.Title = source.SchedulerTitle;
            Scheduler.Description = source.SchedulerDescription;

            Scheduler.MainCategory = source.MainCategory;
            SetMcashSubcategories(Scheduler.MainCategory);
            Scheduler.Subcategory = null;
            // Subcategory is rebuilt from text. For damages, any text other than the localized etc
            // text is an order number: "A123" gives Order with OrderNumber "A123". For ETC the
            // text is free detail and Subcategory stays null. Other text is compared with the
            // bike, etc and rental income resources; if none match, Subcategory stays null.
            if (source.MainCategory == McashMainCategory.COMPENSATION_FOR_DAMAGES && source.SubCategory != Resources.mcash_subcategory_etc)
            {
                Scheduler.Subcategory = McashSubcategory.Order;
                Scheduler.OrderNumber = source.SubCategory;
            }
            else if (source.MainCategory == McashMainCategory.ETC)
            {
                Scheduler.SubcategoryDetail = source.SubCategory;
            }
            else if (source.SubCategory == Resources.mcash_subcategory_bike)
            {
                Scheduler.Subcategory = McashSubcategory.Bike;
            }
            else if (source.SubCategory == Resources.mcash_subcategory_etc)
            {
                Scheduler.Subcategory = McashSubcategory.Etc;
            }
            else if (source.SubCategory == Resources.mcash_subcategory_rental_income)
            {
                Scheduler.Subcategory = McashSubcategory.RentalIncome;
            }

            Scheduler.Description = source.SchedulerDescription;
            // The total amount is cast to int for the presentation model.
            Scheduler.TotalAmount = (int)source.TotalAdjustmentAmount;
            Scheduler.PendingCount = source.PendingCount;
            Scheduler.ExecutionCount = source.ExecutionCount;
            Scheduler.InstallmentCount = source.InstallmentCount;
            Scheduler.StartsAt = source.StartedAt;
            Scheduler.FirstExecutesAt = source.FirstExecutionDate;
            Scheduler.LastExecutesAt = source.LastExecutionDate;
            Scheduler.Status = source.SchedulerStatus;

            // The first schedule option is the fallback. It is replaced below only when the server
            // sent a weekly or monthly interval that the helper can turn into a schedule.
            Scheduler.Schedule = McashAdjustmentSchedules[0]; // repeat schedule

            if (source.MonthlyInterval != null || source.WeeklyInterval != null)
            {
                var intervalSchedule = McashAdjustmentScheduleHelper.CreateSchedule(source.WeeklyInterval, source.MonthlyInterval);

                if (intervalSchedule != null)
                {
                    Scheduler.Schedule = intervalSchedule;
                    // The interval list is built from whichever interval is present, with weekly
                    // checked first.
                    Scheduler.SchedulerIntervals = new ObservableCollection<KeyValuePair<string, string>>(intervalSchedule.GetList(source.WeeklyInterval ?? source.MonthlyInterval));
                }
            }
        }

        /// <summary>
        /// Resets the subcategory options whenever the main category changes. Scheduler must
        /// already be assigned, because Subcategory is cleared here.
        /// </summary>
        private void SetMcashSubcategories(McashMainCategory category)
        {
            McashSubcategories.Clear();
            Scheduler.Subcategory = null;

            switch (category)
            {
                case McashMainCategory.LEASE:
                case McashMainCategory.RENTAL:
                case McashMainCategory.FINE:
                    McashSubcategories.Add(McashSubcategory.Bike);
                    McashSubcategories.Add(McashSubcategory.Etc);
                    // Editable drafts default to the first option, here Bike. Read-only views
                    // leave the choice to SetScheduler.
                    if (Editable)
                        Scheduler.Subcategory = McashSubcategories[0];
                    break;
                case McashMainCategory.COMPENSATION_FOR_DAMAGES:
                    McashSubcategories.Add(McashSubcategory.Order);
                    McashSubcategories.Add(McashSubcategory.Etc);
                    if (Editable)
                        Scheduler.Subcategory = McashSubcategories[0];
                    break;
                // ETC and any other category get an empty list, so Subcategory stays null and a
                // free-text detail is used instead.
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces the senders instead of appending to them. A repeated selection therefore gives
        /// exactly the agents returned, each one marked as an Agent applicant.
        /// </summary>
        private void SetSenders(IList<McashAdjustmentTargetAgent> agents)
        {
            Scheduler.Senders.Clear();

            foreach (var agent in agents)
            {
                Scheduler.Senders.Add(new McashApplicant
                {
                    PartnerId = agent.Partner.PartnerId,
                    UserId = agent.UserId,
                    Name = agent.AgentName,
                    ApplicantType = McashApplicantType.Agent
                });
            }
        }

        /// <summary>
        /// Partner version of the sender rebuild. It is fed from the monitoring filter's selected
        /// partners just before a partner scheduler is created.
        /// </summary>
        private void SetSenders(IList<PartnerInfo> partners)
        {
            Scheduler.Senders.Clear();

            foreach (var partner in partners)
            {
                Scheduler.Senders.Add(new McashApplicant
                {
                    PartnerId = partner.PartnerId,
                    UserId = partner.UserId,
                    Name = partner.PartnerName,
                    ApplicantType = McashApplicantType.Partner
                });
            }
        }

        private async Task CreateSchedulerAsync()
        {
            //
            // set multi monitoring selections when the ApplicantType is partner
            if (ApplicantType == McashApplicantType.Partner)
            {
                // For partners, the filter selection is copied into Senders just before
                // validation, so changes the user makes in the filter are included.
                SetSenders(MultiMonitoringFilter.SelectedMonitoringPartners);
            }

            //
            // validate scheduler
            if (!Scheduler.Validate())
            {
                // Validation failure shows only the first error message and makes no server call.
                _alertService.ShowMessage(Scheduler.GetFirstErrorMessage(), Resources.error);
                return;
            }

            //
            // confirm message to create mcash adjustment scheduler
            if (!_alertService.ShowQuestion(Resources.create_mcash_adjustment_question))
                return;

            // From here until the response arrives, every command gated on IsUpdating is disabled,
            // so the create cannot run twice.
            IsUpdating = true;

            //
            // convert mcash adjustment scheduler to new mcash adjustment scheduler
            var scheduler = Scheduler.ToMcashAdjustmentNewScheduler();
            // The server receives a converted copy. The sender count used for analytics is read
            // from that copy.
            var response = await _paymentService.CreateAdjustmentSchedulerAsync(scheduler);

            if (response.IsSuccess)
            {
                // The create event carries the number of senders as its value, for example 3 for
                // three agents.
                SendGAEvent("생성", ApplicantType.ToString(), scheduler.Senders.Count);
                SendGAEvent("생성_진입", _entry);

                _alertService.ShowMessage(Resources.mcash_adjustment_scheduler_has_been_created);
                // On success IsUpdating is not reset, because the popup closes. On failure it is
                // reset below so the user can correct the data and retry.
                Close();
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
                IsUpdating = false;
            }
        }

        /// <summary>
        /// Turns a read-only scheduler into a new draft. Operation and the model are reset before
        /// the title changes and before Editable is set back to true.
        /// </summary>
        private void RecreateScheduler()
        {
            Operation = McashAdjustmentViewOperation.Create;
            Scheduler.Recreate();
            SetEditableTitle();
            Editable = true;
        }

        private async Task StopSchedulerAsync()
        {
            // Needs a stored scheduler Id, so nothing happens for an unsaved draft. Unlike delete
            // and accept, stop asks no question first.
            if (Scheduler.Id.HasValue)
            {
                IsUpdating = true;

                var response = await _paymentService.StopAdjustmentSchedulerAsync(Scheduler.Id.Value);

                if (response.IsSuccess)
                {
                    SendGAEvent("중단", ApplicantType.ToString());
                    _alertService.ShowMessage(Resources.mcash_adjustment_scheduler_has_been_stopped);
                }
                else
                {
                    _apiErrorService.ShowMessage(response.Error);
                }

                // The popup closes whether the call succeeded or failed. The error has already
                // been shown by the api error service.
                IsUpdating = false;
                Close();
            }
        }

        private async Task ResumeSchedulerAsync()
        {
            // Same flow as stop: no confirmation is asked, and the popup closes after any
            // response.
            if (Scheduler.Id.HasValue)
            {
                IsUpdating = true;

                var response = await _paymentService.ResumeAdjustmentSchedulerAsync(Scheduler.Id.Value);

                if (response.IsSuccess)
                {
                    SendGAEvent("재개", ApplicantType.ToString());
                    _alertService.ShowMessage(Resources.mcash_adjustment_scheduler_has_been_resumed);
                }
                else
                {
                    _apiErrorService.ShowMessage(response.Error);
                }

                IsUpdating = false;
                Close();
            }
        }

        private async Task AcceptSchedulerAsync(bool acceptance)
        {
            if (Scheduler.Id.HasValue)
            {
                // The bool command parameter chooses both the confirmation text and the accept or
                // decline request. Cancelling the question exits before IsUpdating is set.
                if (!_alertService.ShowQuestion(acceptance
                    ? Resources.mcash_adjustment_accept_question
                    : Resources.mcash_adjustment_decline_question)
                ) return;

                IsUpdating = true;

                var response = await _paymentService.AcceptAdjustmentSchedulerAsync(Scheduler.Id.Value, acceptance);

                if (response.IsSuccess)
                {
                    // The analytics action depends on the choice, so accepts and declines are
                    // counted apart.
                    SendGAEvent(acceptance ? "수락" : "거절", ApplicantType.ToString());
                    _alertService.ShowMessage(acceptance
                        ? Resources.mcash_adjustment_accepted
                        : Resources.mcash_adjustment_declined
                    );
                }
                else
                {
                    _apiErrorService.ShowMessage(response.Error);
                }

                IsUpdating = false;
                Close();
            }
        }

        private async Task DeleteSchedulerAsync()
        {
            if (Scheduler.Id.HasValue)
            {
                // Deleting needs the user to confirm with a title and a message. A refusal leaves
                // the popup open and unchanged.
                if (!_alertService.ShowQuestion(Resources.alert_delete_mcash_adjustment_scheduler, Resources.delete_mcash_adjustment_scheduler))
                    return;

                IsUpdating = true;

                var response = await _paymentService.DeleteAdjustmentSchedulerAsync(Scheduler.Id.Value);

                if (response.IsSuccess)
                {
                    SendGAEvent("삭제", ApplicantType.ToString());
                    _alertService.ShowMessage(Resources.mcash_adjustment_scheduler_has_been_deleted);
                }
                else
                {
                    _apiErrorService.ShowMessage(response.Error);
                }

                IsUpdating = false;
                Close();
            }
        }

        /// <summary>
        /// Removes this popup from navigation first and then sends the close message.
        /// </summary>
        private void Close()
        {
            _navigationService.Remove(this);
            SendCloseMessage();
        }

        private void SendGAEvent(string action, string label = null, long value = 0)
        {
            // Every event from this popup shares the mcash adjustment analytics event type. Only
            // the action, label and value differ, and value defaults to 0.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.MCash_Adjustment, action, label, value));
        }
    }
}
