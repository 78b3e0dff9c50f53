/*
 * Edits the preemptive assignment option: an on/off flag and a duration that matters only while
 * the option is on. Set loads it from a PreemptiveAssignment, GetPreemptiveAssignment builds one
 * back, and Validate checks the duration only when the option is on.
 */
using System.ComponentModel.DataAnnotations;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    public class PreemptiveAssignmentSetting : ValidationModelBase
    {
        private bool _isEnabled;
        public bool IsEnabled { get => _isEnabled; set => SetProperty(ref _isEnabled, value); }

        private int? _duration;
        /// <summary>
        /// Required and limited to 3 through 20, checked only while enabled.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.msg_field_required))]
        [Range(3, 20, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.preemptive_assignment_duration_invalid))]
        public int? Duration { get => _duration; set => SetProperty(ref _duration, value); }

        public override bool Validate()
        {
            // Errors are cleared before the early return, so turning the option off also removes
            // an earlier duration error.
            ClearValidationErrors();

            if (!IsEnabled)
                return true;

            ValidateProperty(() => Duration);

            return !HasErrors;
        }

        public void Set(PreemptiveAssignment source)
        {
            // A null source, or one that is not enabled, resets to off with no duration, so any
            // incoming duration is discarded.
            if (source?.Enabled != true)
            {
                Reset();

                return;
            }
            IsEnabled = true;
            Duration = source.Duration;
        }

        public PreemptiveAssignment GetPreemptiveAssignment()
        {
            // Copies both values as they are, so a disabled setting is sent with whatever Duration
            // holds.
            return new PreemptiveAssignment { Enabled = IsEnabled, Duration = Duration };
        }

        private void Reset()
        {
            IsEnabled = false;
            Duration = null;
        }
    }
}
