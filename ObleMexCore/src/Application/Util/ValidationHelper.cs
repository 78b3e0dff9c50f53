/*
 * Shared validation regex patterns and length limits. OrderNumberPattern is anchored only at the
 * start, so 12345678901234#5678 matches, and so does that text with anything after it.
 */
namespace ObleMex.Core.Application.Util
{
    public static class ValidationHelper
    {
        public const string OrderNumberPattern = @"^\d{14}#\d{4}";
        public const string EmailRegexPattern = @"^(([^<>()[\]\\.,;:\s@""]+(\.[^<>()[\]\\.,;:\s@""]+)*)|("".+""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";
        public const string BusinessNumberRegexPattern = @"^\d{10}$";
        public const int PasswordMinLength = 10;
        public const int PasswordMaxLength = 20;
        public const int PhoneMinLength = 7;
        public const int PhoneMaxLength = 12;
        public const int OverloadDecisionReasonMaxLength = 100;
    }
}
