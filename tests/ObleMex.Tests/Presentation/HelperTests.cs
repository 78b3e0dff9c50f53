/*
 * Checks the error codes of PasswordHelper.ValidatePassword and the checks of
 * MethodHelper.VerifySearchDate. VerifySearchDate reports a failure through the IAlertService it
 * takes from the locator. These tests clear the recording alert service first and then read its
 * last message, which stays null when the check passes.
 */
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.Presentation
{
    /// <summary>
    /// The password change rules and the search-date checks, which show their message
    /// through the locator's IAlertService.
    /// </summary>
    public class HelperTests
    {
        /// <summary>
        /// Null, blank or empty in any one of the three fields gives NULL_OR_WHITE_SPACE.
        /// </summary>
        [Theory]
        [InlineData(null, "secret1234", "secret1234")]
        [InlineData("current", " ", "secret1234")]
        [InlineData("current", "secret1234", "")]
        public void PasswordChangeNeedsAllThreeFields(string current, string next, string confirm)
        {
            var result = PasswordHelper.ValidatePassword(current, next, confirm);

            Assert.Equal(PasswordErrorCode.NULL_OR_WHITE_SPACE, result);
        }

        /// <summary>
        /// A nine-character confirmation also gives TOO_SHORT rather than NOT_EQUAL_CONFIRM, so
        /// both lengths are checked before the two are compared. NULL is what a valid pair returns.
        /// </summary>
        [Theory]
        [InlineData("123456789", "123456789", PasswordErrorCode.TOO_SHORT)]
        [InlineData("1234567890", "123456789", PasswordErrorCode.TOO_SHORT)]
        [InlineData("1234567890", "1234567899", PasswordErrorCode.NOT_EQUAL_CONFIRM)]
        [InlineData("1234567890", "1234567890", PasswordErrorCode.NULL)]
        public void NewPasswordNeedsTenCharactersTypedTwice(string next, string confirm, PasswordErrorCode expected)
        {
            var result = PasswordHelper.ValidatePassword("current", next, confirm);

            Assert.Equal(expected, result);
        }

        /// <summary>
        /// The expected results compare calendar days. A start late on the same day as an end at
        /// midnight passes, and a start on any later day fails, across month and year ends too.
        /// </summary>
        [Theory]
        [InlineData("2024-03-02", "2024-03-01", false)]
        [InlineData("2024-04-01", "2024-03-31", false)]
        [InlineData("2025-01-01", "2024-12-31", false)]
        [InlineData("2024-12-31", "2025-01-01", true)]
        [InlineData("2024-03-01 23:00", "2024-03-01 00:00", true)]
        public void SearchStartMayNotFallOnALaterDayThanEnd(string start, string end, bool expected)
        {
            var alerts = CoreServices.Alerts;
            alerts.LastMessage = null;

            var valid = MethodHelper.VerifySearchDate(Validation.Day(start), Validation.Day(end));

            Assert.Equal(expected, valid);
            Assert.Equal(expected ? null : Resources.msg_start_date_greater, alerts.LastMessage);
        }

        /// <summary>
        /// With a period of 92, the end may lie 92 days after the start but not 93. A period of 0
        /// lets a range of a year pass, and the alert text includes the period.
        /// </summary>
        [Theory]
        [InlineData("2024-04-02", 92, true)]
        [InlineData("2024-04-03", 92, false)]
        [InlineData("2025-01-01", 0, true)]
        public void SearchPeriodMayNotExceedItsDays(string end, int period, bool expected)
        {
            var alerts = CoreServices.Alerts;
            alerts.LastMessage = null;

            var valid = MethodHelper.VerifySearchDate(Validation.Day("2024-01-01"), Validation.Day(end), period);

            Assert.Equal(expected, valid);
            Assert.Equal(expected ? null : string.Format(Resources.msg_search_period, period), alerts.LastMessage);
        }
    }
}
