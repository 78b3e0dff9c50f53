/*
 * Two validation models for partner settings: an extra charge amount with a reason, and a
 * scheduler whose per-session amount is checked through its data annotations.
 */
using System.ComponentModel.DataAnnotations;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    public class PartnerExtraCharge : ValidationModelBase
    {
        private bool _isApplied;
        public bool IsApplied { get => _isApplied; set => SetProperty(ref _isApplied, value); }

        private long? _amount;
        /// <summary>
        /// Amount must be present and between 1 and 10,000.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.msg_field_required))]
        [Range(1, 10000, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.partner_extra_charge_validation_error_message))]
        public long? Amount { get => _amount; set => SetProperty(ref _amount, value); }
        /// <summary>
        /// The reason starts at LongTimeUnassignedOrderResolve.
        /// </summary>
        private ForceAssignExtraChargeReason? _reason = ForceAssignExtraChargeReason.LongTimeUnassignedOrderResolve;
        public ForceAssignExtraChargeReason? Reason { get => _reason; set => SetProperty(ref _reason, value); }

        /// <summary>
        /// Checks Amount whether or not IsApplied is set, and does not call RaiseAllErrorsChanged.
        /// </summary>
        public override bool Validate()
        {
            ClearValidationErrors();

            ValidateProperty(() => Amount);

            return !HasErrors;
        }
    }

    public class PartnerMcashAdjustmentScheduler : McashAdjustmentScheduler
    {
        /// <summary>
        /// Returns the attribute validation result for AmountPerSession alone.
        /// </summary>
        protected override bool ValidateAmountPerSession()
        {
            return ValidateProperty(() => AmountPerSession);
        }
    }
}
