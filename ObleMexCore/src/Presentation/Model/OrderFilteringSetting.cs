/*
 * Edits order filtering settings and maps them to and from the domain OrderFiltering model. Set
 * loads a domain object into the properties, the UI edits them, Validate checks them, and
 * GetOrderFiltering builds a new domain object from them. The delay is edited as separate minute
 * and second fields and combined into DelayTime, while the domain side holds it as total seconds.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    public class OrderFilteringSetting : ValidationModelBase
    {
        private bool _isEnabled;
        private OrderFilteringFilterOption _filterOption;
        private int? _minOrdersToPresent;
        private bool _isBlindEnabled;
        private bool _isDelayEnabled;
        /// <summary>
        /// Minute and second parts of the delay, edited separately; both null means there is no
        /// delay value at all.
        /// </summary>
        private int? _exposeInMin;
        private int? _exposeInSec;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        public OrderFilteringFilterOption FilterOption
        {
            get { return _filterOption; }
            set { SetProperty(ref _filterOption, value); }
        }

        [Required(ErrorMessageResourceName = "msg_field_required", ErrorMessageResourceType = typeof(Resources))]
        [Range(1, 150, ErrorMessageResourceName = "exposure_order_invalid",
            ErrorMessageResourceType = typeof(Resources))]
        public int? MinOrdersToPresent
        {
            get { return _minOrdersToPresent; }
            set { SetProperty(ref _minOrdersToPresent, value); }
        }

        public bool IsBlindEnabled
        {
            get { return _isBlindEnabled; }
            set { SetProperty(ref _isBlindEnabled, value); }
        }

        public bool IsDelayEnabled
        {
            get { return _isDelayEnabled; }
            set { SetProperty(ref _isDelayEnabled, value); }
        }

        public int? ExposeInMin
        {
            get { return _exposeInMin; }
            set { SetProperty(ref _exposeInMin, value); }
        }

        public int? ExposeInSec
        {
            get { return _exposeInSec; }
            set { SetProperty(ref _exposeInSec, value); }
        }

        /// <summary>
        /// Computed from the two parts, so validation applies to the combined value, which must
        /// fall between one second and thirty minutes.
        /// </summary>
        [Required(ErrorMessageResourceName = "msg_field_required", ErrorMessageResourceType = typeof(Resources))]
        [TimeSpanRange("00:00:01", "00:30:00", ErrorMessageResourceName = "delay_time_invalid",
            ErrorMessageResourceType = typeof(Resources))]
        public TimeSpan? DelayTime
        {
            get
            {
                if (ExposeInMin == null && ExposeInSec == null)
                    return null;

                // Once one part is set, the other counts as zero, e.g. 2 min and no seconds gives
                // 00:02:00; TimeSpan also carries overflow, so 0 min and 90 s gives 00:01:30.
                var exposeInMin = ExposeInMin ?? 0;
                var exposeInSec = ExposeInSec ?? 0;
                return new TimeSpan(0, exposeInMin, exposeInSec);
            }
        }

        public override bool Validate()
        {
            // Clearing first keeps errors from a previous run from leaking into HasErrors.
            ClearValidationErrors();

            // A disabled setting is always valid, whatever its other fields hold.
            if (!IsEnabled)
                return true;

            ValidateProperty(() => MinOrdersToPresent);

            // The delay is only required and range-checked when delay is switched on.
            if (IsDelayEnabled)
            {
                ValidateProperty(() => DelayTime);
            }

            return !HasErrors;
        }

        public void Set(Domain.Model.OrderFiltering source)
        {
            // A null or disabled source resets every field to its default instead of copying
            // anything.
            if (source?.IsEnabled != true)
            {
                Reset();
                return;
            }

            IsEnabled = true;

            // When a section is missing, its fields keep their current values.
            if (source.FilterByPartner != null)
            {
                FilterOption = source.FilterByPartner.FilterOption;
                MinOrdersToPresent = source.FilterByPartner.MinOrdersToPresent;
            }

            if (source.FilterByRegion != null)
            {
                IsBlindEnabled = source.FilterByRegion.IsBlindEnabled;
                IsDelayEnabled = source.FilterByRegion.IsDelayEnabled;
                // Total seconds are split for editing, e.g. 125 becomes 2 min and 5 s.
                ExposeInMin = source.FilterByRegion.ExposeInSec/60;
                ExposeInSec = source.FilterByRegion.ExposeInSec%60;
            }
        }

        public Domain.Model.OrderFiltering GetOrderFiltering()
        {
            // When disabled, both sections are null; when enabled, both are always built, even if
            // the delay is off. Null values become 0, and the delay goes back to whole seconds,
            // e.g. 2 min 5 s gives 125.
            var settings = new Domain.Model.OrderFiltering
            {
                IsEnabled = IsEnabled,
                FilterByPartner = IsEnabled ? new Domain.Model.FilterByPartner
                {
                    FilterOption = FilterOption,
                    MinOrdersToPresent = MinOrdersToPresent ?? 0
                } : null,
                FilterByRegion = IsEnabled ? new Domain.Model.FilterByRegion
                {
                    IsBlindEnabled = IsBlindEnabled,
                    IsDelayEnabled = IsDelayEnabled,
                    ExposeInSec = (int?)DelayTime?.TotalSeconds ?? 0
                } : null
            };

            return settings;
        }

        /// <summary>
        /// Returns to the defaults: disabled, the Submitted filter option, no minimum and no delay.
        /// </summary>
        private void Reset()
        {
            IsEnabled = false;
            FilterOption = OrderFilteringFilterOption.Submitted;
            MinOrdersToPresent = null;
            IsBlindEnabled = false;
            IsDelayEnabled = false;
            ExposeInMin = null;
            ExposeInSec = null;
        }
    }
}
