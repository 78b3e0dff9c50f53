/*
 * Anchored regex patterns for unsigned whole numbers within fixed ranges.
 */
namespace ObleMex.Helper
{
    public static class RegexPattern
    {
        /// <summary>
        /// The optional single digit also lets an empty string match; leading zeros such as 05 do
        /// not.
        /// </summary>
        public const string Number0to30 = "^([0-9]?|[12][0-9]|30)$";        
        public const string Number0to59 = "^([0-9]?|[1-5][0-9])$";
        public const string Number0to20 = "^([0-9]?|[1][0-9]|20)$";
    }
}
