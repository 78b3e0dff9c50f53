/*
 * Accepts an empty string, 0, or digits not starting with 0; 012 fails.
 */
namespace ObleMex.Helper.ValidationRules
{
    public class NumericValidationRule : RegexValidationRule
    {
        public NumericValidationRule()
        {
            Pattern = @"^(0?|([1-9][0-9]*))$";
        }
    }
}
