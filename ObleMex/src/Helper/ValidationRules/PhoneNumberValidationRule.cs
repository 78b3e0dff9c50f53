/*
 * Accepts zero to twelve digits and nothing else, so an empty string passes.
 */
namespace ObleMex.Helper.ValidationRules
{
    public class PhoneNumberValidationRule : RegexValidationRule
    {
        public PhoneNumberValidationRule()
        {
            Pattern = @"^[0-9]{0,12}$";
        }
    }
}
