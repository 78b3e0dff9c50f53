/*
 * Checks the Mcash adjustment scheduler that the factory builds. Filled gives a scheduler that
 * passes Validate, and each test breaks one thing in it. Validation turns the expected rule into
 * the text the form would show (Message, AttributeMessage, FirstError), so a wrong rule or wrong
 * format arguments fail the comparison. The schedule test calls GetExecutesAt directly with the
 * picked days, a start date and a count, and compares the first and last payment days.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using Xunit;
using McashAdjustmentScheduler = ObleMex.Core.Presentation.Model.McashAdjustmentScheduler;

namespace ObleMex.Tests.Presentation
{
    /// <summary>
    /// A new Mcash adjustment scheduler: its checks, and the payment days of the weekly
    /// and monthly schedules.
    /// </summary>
    public class McashSchedulerTests
    {
        /// <summary>
        /// Every field gets a value that passes. 30000 in 3 instalments is 10000 a session, which
        /// is whole and within the agent limit the instalment test shows, and a start of today is
        /// not in the past. The applicant type picks which scheduler the factory builds, and the
        /// instalment rows show that it decides whether the per-session limit applies.
        /// </summary>
        private static McashAdjustmentScheduler Filled(McashApplicantType type = McashApplicantType.Agent)
        {
            var scheduler = McashAdjustmentSchedulerFactory.CreateScheduler(type);
            scheduler.Title = "헬멧 대여료";
            scheduler.Senders.Add(new McashApplicant { UserId = 7, Name = "홍길동" });
            scheduler.StartsAt = ServerDateTime.Today;
            scheduler.TotalAmount = 30000;
            scheduler.InstallmentCount = 3;
            // With a schedule set, the scheduler works out its payment dates; the last test relies
            // on that.
            scheduler.Schedule = McashMonthlyAdjustmentSchedule.Instance;
            scheduler.Description = "헬멧 대여료 분납";
            return scheduler;
        }

        /// <summary>
        /// The days picked, in the order picked; the schedules read only the keys.
        /// </summary>
        private static IList Days(string keys) => keys.Split(',').Select(k => new KeyValuePair<string, string>(k, k)).ToList();

        /// <summary>
        /// The scheduler's messages are named mcash_adjustment_{rule}_validation_error_message.
        /// </summary>
        private static string Key(string rule) => rule == null ? null : $"mcash_adjustment_{rule}_validation_error_message";

        /// <summary>
        /// Each row breaks one field and gives the rule's key stem and the arguments its message
        /// takes after the field name. Rows with null for a list property rely on Set emptying a
        /// list that cannot be assigned.
        /// </summary>
        [Theory]
        [InlineData("Title", "헬멧", "title", 50, 4)]
        [InlineData("Title", null, "title", 50, 4)]
        [InlineData("Senders", null, "senders")]
        [InlineData("TotalAmount", 100000001, "total_amount", 1, 100000000)]
        [InlineData("InstallmentCount", 0, "installment_count", 1, 999)]
        [InlineData("Description", "분납", "description", 30, 5)]
        [InlineData("SchedulerIntervals", null, "intervals")]
        public void EachFieldKeepsItsRule(string field, object value, string message, params object[] bounds)
        {
            var scheduler = Filled();
            Validation.Set(scheduler, field, value);

            var valid = scheduler.Validate();

            Assert.False(valid);
            // AttributeMessage puts the field name before the bounds, matching how the scheduler's
            // messages are formatted.
            Assert.Equal(Validation.AttributeMessage(Key(message), field, bounds), scheduler.FirstError(field));
        }

        /// <summary>
        /// Yesterday (-1) fails with the start_date message and today (0) passes; for the passing
        /// row, Key(null) makes the expected error null.
        /// </summary>
        [Theory]
        [InlineData(-1, false)]
        [InlineData(0, true)]
        public void StartMayNotLieInThePast(int days, bool expected)
        {
            var scheduler = Filled();
            scheduler.StartsAt = ServerDateTime.Today.AddDays(days);

            var valid = scheduler.Validate();

            Assert.Equal(expected, valid);
            Assert.Equal(expected ? null : Validation.Message(Key("start_date")), scheduler.FirstError("StartsAt"));
        }

        /// <summary>
        /// For an agent, 10000 in 3 instalments is 3333.33 a session and fails the whole-amount
        /// rule. 1000000 in 1 is above the 500000 that the range message is formatted with. 1500000
        /// in 3 is exactly 500000 and passes. A partner's 1000000 in 1 passes, so the limit holds
        /// only for agents.
        /// </summary>
        [Theory]
        [InlineData(McashApplicantType.Agent, 10000, 3, "amount_per_session")]
        [InlineData(McashApplicantType.Agent, 1000000, 1, "amount_per_session_range")]
        [InlineData(McashApplicantType.Agent, 1500000, 3, null)]
        [InlineData(McashApplicantType.Partner, 1000000, 1, null)]
        public void InstalmentMustBeWholeAndAtMostLimitForAgents(McashApplicantType type, int total, int count, string message)
        {
            var scheduler = Filled(type);
            scheduler.TotalAmount = total;
            scheduler.InstallmentCount = count;

            var valid = scheduler.Validate();

            Assert.Equal(message == null, valid);
            // Both messages get 1 and 500000, and string.Format ignores arguments a message does
            // not use; a null key makes the expected error null for the passing rows.
            Assert.Equal(Validation.Message(Key(message), "AmountPerSession", 1, 500000), scheduler.FirstError("AmountPerSession"));
        }

        /// <summary>
        /// The order number is checked only under the Order subcategory, so under Bike a null
        /// number passes; under ETC the subcategory detail is checked against its own bounds
        /// instead.
        /// </summary>
        [Theory]
        [InlineData(McashMainCategory.COMPENSATION_FOR_DAMAGES, McashSubcategory.Order, "OrderNumber", "2024-0102", "order_number")]
        [InlineData(McashMainCategory.COMPENSATION_FOR_DAMAGES, McashSubcategory.Order, "OrderNumber", "20240102123456#0001", null)]
        [InlineData(McashMainCategory.COMPENSATION_FOR_DAMAGES, McashSubcategory.Bike, "OrderNumber", null, null)]
        [InlineData(McashMainCategory.ETC, null, "SubcategoryDetail", "헬멧", "subcategory_detail", 30, 5)]
        [InlineData(McashMainCategory.ETC, null, "SubcategoryDetail", "헬멧 수리비", null)]
        public void CategoryDecidesWhichDetailIsChecked(McashMainCategory main, McashSubcategory? sub, string field, string value, string message, params object[] bounds)
        {
            var scheduler = Filled();
            scheduler.MainCategory = main;
            scheduler.Subcategory = sub;
            Validation.Set(scheduler, field, value);

            var valid = scheduler.Validate();

            Assert.Equal(message == null, valid);
            Assert.Equal(Validation.AttributeMessage(Key(message), field, bounds), scheduler.FirstError(field));
        }

        /// <summary>
        /// From 2024-01-02, three weekly payments run from 2024-01-04 to 2024-01-11. From
        /// 2024-03-10 with the 20th and 5th picked, two monthly payments fall on 2024-03-20 and
        /// 2024-04-05. From 2024-03-25, a single payment gives 2024-04-05 as both first and last.
        /// From 2024-01-31 the first payment is the start day itself, and three payments end on
        /// 2024-02-29.
        /// </summary>
        [Theory]
        [InlineData(McashAdjustmentInterval.Weekly, "5,2", "2024-01-02", 3, "2024-01-04", "2024-01-11")]
        [InlineData(McashAdjustmentInterval.Weekly, "2,5", "2024-01-05", 2, "2024-01-08", "2024-01-11")]
        [InlineData(McashAdjustmentInterval.Weekly, "1,7", "2024-01-03", 2, "2024-01-06", "2024-01-07")]
        [InlineData(McashAdjustmentInterval.Monthly, "20,5", "2024-03-10", 2, "2024-03-20", "2024-04-05")]
        [InlineData(McashAdjustmentInterval.Monthly, "5,20", "2024-03-25", 1, "2024-04-05", "2024-04-05")]
        [InlineData(McashAdjustmentInterval.Monthly, "L,15", "2024-01-31", 3, "2024-01-31", "2024-02-29")]
        public void ScheduleGivesFirstAndLastPaymentDays(McashAdjustmentInterval interval, string keys, string start, int count, string first, string last)
        {
            var schedule = McashAdjustmentScheduleHelper.CreateSchedule(interval);

            // Days keeps the picked order of the keys, and Day parses each date in the invariant
            // culture.
            var (firstAt, lastAt) = schedule.GetExecutesAt(Days(keys), Validation.Day(start), count);

            Assert.Equal(Validation.Day(first), firstAt);
            Assert.Equal(Validation.Day(last), lastAt);
        }

        [Fact]
        public void ClearingTheScheduleOfANewAdjustmentClearsItsDates()
        {
            var scheduler = Filled();
            // Filled set the monthly schedule, so the dates exist before clearing; without this
            // the null checks below would prove nothing.
            Assert.NotNull(scheduler.LastExecutesAt);

            scheduler.Schedule = null;

            Assert.Null(scheduler.FirstExecutesAt);
            Assert.Null(scheduler.LastExecutesAt);
        }
    }
}
