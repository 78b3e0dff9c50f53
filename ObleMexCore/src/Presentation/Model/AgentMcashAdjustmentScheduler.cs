/*
 * Replaces the per-session amount check of McashAdjustmentScheduler for agents. The base property
 * validation must pass first, then the amount must fall in a fixed inclusive range of 1 to 500000.
 */
using System.ComponentModel.DataAnnotations;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    public class AgentMcashAdjustmentScheduler : McashAdjustmentScheduler
    {
        private const int MinimumAmountPerSession = 1;
        private const int MaximumAmountPerSession = 500000;

        protected override bool ValidateAmountPerSession()
        {
            // If the property's own validation fails, no range error is added.
            var b = ValidateProperty(() => AmountPerSession);

            if (!b)
            {
                return false;
            }

            // RangeAttribute bounds are inclusive: 1 and 500000 pass, 0 and 500001 fail. The
            // message comes from Resources by name.
            var t = new RangeAttribute(MinimumAmountPerSession, MaximumAmountPerSession)
            {
                ErrorMessageResourceName = nameof(Resources.mcash_adjustment_amount_per_session_range_validation_error_message),
                ErrorMessageResourceType = typeof(Resources)
            };

            // MemberName ties the error to AmountPerSession so it shows on that field.
            ValidationContext ctx = new ValidationContext(this) { MemberName = nameof(AmountPerSession) };
            var res = t.GetValidationResult(AmountPerSession, ctx);
            if (res != ValidationResult.Success)
            {
                AddValidationError(ctx.MemberName, res.ErrorMessage);
                return false;
            }

            return true;
        }
    }
}
