/*
 * Holds the editable state of an mcash adjustment scheduler and turns it into a
 * McashAdjustmentNewScheduler request. Setters chain: a changed total or installment count
 * recomputes AmountPerSession. A changed count, schedule, start date or interval list, including
 * in-place edits of that list, recomputes the first and last execution dates through the assigned
 * schedule. Once Status is set, that recomputation and the reset of intervals to the schedule's
 * defaults stop; Recreate clears Status and Id to turn them back on. Validate checks fields
 * depending on installment count and category, and leaves the per-session amount check to
 * subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    public abstract class McashAdjustmentScheduler : ValidationModelBase
    {
        /// <summary>
        /// Null until the scheduler has one; Recreate sets it back to null together with Status.
        /// </summary>
        public long? Id { get; set; }

        private string? _title;

        [RequiredStringLength(50, MinimumLength = 4, ErrorMessageResourceName = nameof(Resources.mcash_adjustment_title_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public string? Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// The collection instance never changes, so senders are added and removed in place, and
        /// ToMcashAdjustmentNewScheduler copies the contents at call time.
        /// </summary>
        [Any(ErrorMessageResourceName = nameof(Resources.mcash_adjustment_senders_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public McashApplicantCollection Senders { get; } = new();

        public McashApplicant? Receiver
        {
            get => _receiver;
            set => SetProperty(ref _receiver, value);
        }

        private McashApplicant? _receiver;

        private int? _totalAmount;

        /// <summary>
        /// A changed total recomputes AmountPerSession; assigning the same value again does nothing
        /// because SetProperty then returns false.
        /// </summary>
        [RequiredRange(1, 100000000, ErrorMessageResourceName = nameof(Resources.mcash_adjustment_total_amount_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public int? TotalAmount
        {
            get => _totalAmount;
            set
            {
                if (SetProperty(ref _totalAmount, value))
                {
                    UpdateAmountPerSession();
                }
            }
        }

        /// <summary>
        /// Starts at 1, a single payment: for it CalculateExecutionDate leaves both execution dates
        /// null and Validate skips the interval check.
        /// </summary>
        private int? _installmentCount = 1;

        [RequiredRange(1, 999, ErrorMessageResourceName = nameof(Resources.mcash_adjustment_installment_count_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public int? InstallmentCount
        {
            get => _installmentCount;
            set
            {
                // A changed count alters both the per-session amount and how far the last
                // execution date lies from the first.
                if (SetProperty(ref _installmentCount, value))
                {
                    UpdateAmountPerSession();
                    CalculateExecutionDate();
                }
            }
        }

        /// <summary>
        /// Derived value written by UpdateAmountPerSession as total divided by count, without
        /// rounding; whether the quotient is acceptable is decided by the subclass's
        /// ValidateAmountPerSession.
        /// </summary>
        private double? _amountPerSession;

        [Divisible(ErrorMessageResourceName = nameof(Resources.mcash_adjustment_amount_per_session_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public double? AmountPerSession
        {
            get => _amountPerSession;
            set => SetProperty(ref _amountPerSession, value);
        }

        private IMcashAdjustmentSchedule? _schedule;

        public IMcashAdjustmentSchedule? Schedule
        {
            get => _schedule;
            set
            {
                if (SetProperty(ref _schedule, value))
                {
                    // Only a schedule that has not been saved yet (no status) gets its selection
                    // reset to the schedule's defaults; a loaded schedule keeps the intervals it
                    // came with, and a cleared one (null) has no defaults, so only its dates clear.
                    if (Status is null && _schedule is not null)
                    {
                        // The defaults are copied into a new observable list, so ticking days in
                        // the picker edits this copy and not the schedule's Defaults, and the
                        // SchedulerIntervals setter can hook the copy's change events.
                        var items = new ObservableCollection<KeyValuePair<string, string>>();
                        foreach (var item in _schedule!.Defaults)
                        {
                            items.Add(item);
                        }

                        this.SchedulerIntervals = items;
                    }

                    // Also runs for loaded and cleared schedules; for an unsaved schedule the
                    // SchedulerIntervals setter has already computed the dates once, and this
                    // repeats it.
                    CalculateExecutionDate();
                }
            }
        }

        /// <summary>
        /// Holds KeyValuePair&lt;string, string&gt; entries keyed by the schedule's interval keys;
        /// the monthly and weekly schedules ignore entries of another type or with a key they do
        /// not know.
        /// </summary>
        private IList _schedulerIntervals = new List<KeyValuePair<string, string>>();

        [Any(ErrorMessageResourceName = nameof(Resources.mcash_adjustment_intervals_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public IList SchedulerIntervals
        {
            get => _schedulerIntervals;
            set
            {
                // The day picker ticks and unticks days in the list in place, so the changes of the
                // list set here, and of no earlier one, recompute the dates too.
                if (_schedulerIntervals is INotifyCollectionChanged previous)
                {
                    previous.CollectionChanged -= SchedulerIntervals_CollectionChanged;
                }
                if (value is INotifyCollectionChanged intervals)
                {
                    intervals.CollectionChanged += SchedulerIntervals_CollectionChanged;
                }
                // Assigning the same list again first unsubscribes and then resubscribes, so this
                // setter never attaches the handler twice.
                SetProperty(ref _schedulerIntervals, value);
                // CalculateExecutionDate reads both Schedule and the list, so it is skipped while
                // either is missing.
                if (Schedule != null && value != null)
                {
                    CalculateExecutionDate();
                }
            }
        }

        private DateTime _startsAt;

        [DateRange(Days = 0, ErrorMessageResourceName = nameof(Resources.mcash_adjustment_start_date_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public DateTime StartsAt
        {
            get => _startsAt;
            set
            {
                // Moving the start date moves the first execution date and, with it, the last.
                if (SetProperty(ref _startsAt, value))
                {
                    CalculateExecutionDate();
                }
            }
        }

        private DateTime? _firstExecutesAt;

        public DateTime? FirstExecutesAt
        {
            get => _firstExecutesAt;
            set => SetProperty(ref _firstExecutesAt, value);
        }

        private DateTime? _lastExecutesAt;

        public DateTime? LastExecutesAt
        {
            get => _lastExecutesAt;
            set => SetProperty(ref _lastExecutesAt, value);
        }

        private McashMainCategory _mainCategory;

        public McashMainCategory MainCategory
        {
            get => _mainCategory;
            set => SetProperty(ref _mainCategory, value);
        }

        private McashSubcategory? _subcategory;

        public McashSubcategory? Subcategory
        {
            get => _subcategory;
            set => SetProperty(ref _subcategory, value);
        }

        private string? _subcategoryDetail;

        [RequiredStringLength(30, MinimumLength = 5, ErrorMessageResourceName = nameof(Resources.mcash_adjustment_subcategory_detail_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public string? SubcategoryDetail
        {
            get => _subcategoryDetail;
            set => SetProperty(ref _subcategoryDetail, value);
        }

        private string? _orderNumber;

        /// <summary>
        /// The pattern asks for 14 digits, '#', then 4 digits at the start of the text, such as
        /// "12345678901234#5678".
        /// </summary>
        [RequiredRegularExpression(@"^\d{14}#\d{4}", ErrorMessageResourceName = nameof(Resources.mcash_adjustment_order_number_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public string? OrderNumber
        {
            get => _orderNumber;
            set => SetProperty(ref _orderNumber, value);
        }

        private string? _description;

        [RequiredStringLength(30, MinimumLength = 5, ErrorMessageResourceName = nameof(Resources.mcash_adjustment_description_validation_error_message), ErrorMessageResourceType = typeof(Resources))]
        public string? Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// A non-null status freezes the scheduler's dates: CalculateExecutionDate returns early,
        /// and a schedule change keeps the intervals it has.
        /// </summary>
        private McashAdjustmentStatus? _status;

        public McashAdjustmentStatus? Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        private int? _executionCount;

        public int? ExecutionCount
        {
            get => _executionCount;
            set => SetProperty(ref _executionCount, value);
        }

        private int? _pendingCount;

        public int? PendingCount
        {
            get => _pendingCount;
            set => SetProperty(ref _pendingCount, value);
        }

        public override bool Validate()
        {
            // Earlier errors are cleared first, so HasErrors at the end reflects only this pass.
            ClearValidationErrors();
            ValidateProperty(() => Title);
            ValidateProperty(() => Senders);
            ValidateProperty(() => StartsAt);
            ValidateProperty(() => TotalAmount);
            ValidateProperty(() => InstallmentCount);
            ValidateAmountPerSession();
            // A null count compares false here, so intervals are required only for two or more
            // installments; a single payment has no repeating days.
            if (InstallmentCount > 1)
            {
                ValidateProperty(() => SchedulerIntervals);
            }

            // These branches match the ones in ToMcashAdjustmentNewScheduler, so only the field
            // that will be sent as the subcategory is validated.
            if ((MainCategory == McashMainCategory.COMPENSATION_FOR_DAMAGES && Subcategory == McashSubcategory.Order))
            {
                ValidateProperty(() => OrderNumber);
            }
            else if (MainCategory == McashMainCategory.ETC)
            {
                ValidateProperty(() => SubcategoryDetail);
            }

            ValidateProperty(() => Description);

            return HasErrors == false;
        }

        protected abstract bool ValidateAmountPerSession();

        public McashAdjustmentNewScheduler ToMcashAdjustmentNewScheduler()
        {
            // The subcategory sent is the localized description, replaced by the order number or
            // the free-text detail in the same two cases Validate checks.
            string? subcategory = Subcategory?.GetLocalizedDescription();
            if (MainCategory == McashMainCategory.COMPENSATION_FOR_DAMAGES && Subcategory == McashSubcategory.Order)
            {
                subcategory = OrderNumber;
            }
            else if (MainCategory == McashMainCategory.ETC)
            {
                subcategory = SubcategoryDetail;
            }

            // A null total or count is sent as 0.
            McashAdjustmentSchedulerContent content = new()
            {
                Title = Title,
                MainCategory = MainCategory,
                SubCategory = subcategory,
                Description = Description,
                TotalAdjustmentAmount = TotalAmount ?? 0,
                InstallmentCount = InstallmentCount ?? 0,
                StartedAt = StartsAt,

            };

            // Repeating days are sent only for two or more installments, as the keys sorted by the
            // schedule, in the monthly field for a monthly schedule and in the weekly field
            // otherwise.
            if (InstallmentCount > 1 && Schedule is not null)
            {
                if (Schedule.Interval == McashAdjustmentInterval.Monthly)
                {
                    content.MonthlyInterval = Schedule.GetSelectedKey(SchedulerIntervals);
                }
                else
                {
                    content.WeeklyInterval = Schedule.GetSelectedKey(SchedulerIntervals);
                }
            }

            // Senders is copied into a list, so later edits to the collection do not change the
            // built request.
            McashAdjustmentNewScheduler newScheduler = new()
            {
                Senders = Senders.ToList(),
                Receiver = Receiver,
                Content = content
            };

            return newScheduler;
        }

        public void Recreate()
        {
            // Status must be cleared before recomputing, since CalculateExecutionDate returns
            // early while a status is set; the copy then gets dates from its current start and
            // intervals.
            Id = null;
            Status = null;
            CalculateExecutionDate();
        }

        private void UpdateAmountPerSession()
        {
            // Example: 10000 over 4 gives 2500, and over 3 gives 3333.33…; a null total, or a
            // null, zero or negative count, clears the value instead of dividing.
            if (TotalAmount.HasValue && InstallmentCount > 0)
            {
                AmountPerSession = TotalAmount.Value / (double?)InstallmentCount;
            }
            else
            {
                AmountPerSession = null;
            }
        }

        /// <summary>
        /// Fires for in-place edits of the list that SchedulerIntervals currently holds.
        /// </summary>
        private void SchedulerIntervals_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => CalculateExecutionDate();

        private void CalculateExecutionDate()
        {
            // A scheduler with a status keeps the dates it was given.
            if (Status is not null)
            {
                return;
            }
            // With fewer than two installments, no schedule or no ticked day there is nothing to
            // spread, so both dates clear.
            if (InstallmentCount is null || InstallmentCount < 2 || Schedule is null || SchedulerIntervals.Count < 1)
            {
                LastExecutesAt = null;
                FirstExecutesAt = null;
                return;
            }
            // The monthly and weekly schedules throw InvalidOperationException when no entry of
            // the list is one of their keys.
            var (first, last) = Schedule.GetExecutesAt(SchedulerIntervals, StartsAt, InstallmentCount.Value);
            FirstExecutesAt = first;
            LastExecutesAt = last;
        }
    }
}
