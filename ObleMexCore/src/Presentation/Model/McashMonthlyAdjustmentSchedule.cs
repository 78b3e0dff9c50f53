/*
 * Computes monthly execution days from a fixed set of day-of-month keys, where "L" means the
 * month's last day. One lazily created instance holds the key table. Sort filters a caller's list
 * to known keys and orders them by day with "L" last; both GetSelectedKey and GetExecutesAt use
 * it. GetNthDate turns the sorted keys into the date of the nth payment counted from the start
 * date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Model
{
    public sealed class McashMonthlyAdjustmentSchedule : McashAdjustmentScheduleBase
    {
        private const string LastDay = "L";

        private static readonly Lazy<McashMonthlyAdjustmentSchedule> _lazy = new(() => new());

        private IDictionary<string, string>? _intervals;

        public static McashMonthlyAdjustmentSchedule Instance => _lazy.Value;

        public override IDictionary<string, string> Intervals
        {
            // Built on first read and cached; the keys are what lists and requests carry, and the
            // values are display text.
            get => _intervals ??= new Dictionary<string, string>()
            {
                ["1"] = "1일",
                ["5"] = "5일",
                ["10"] = "10일",
                ["15"] = "15일",
                ["20"] = "20일",
                ["25"] = "25일",
                [LastDay] = "말일",
            };
        }

        public override McashAdjustmentInterval Interval => McashAdjustmentInterval.Monthly;

        private McashMonthlyAdjustmentSchedule()
        {
        }

        public override string[] GetSelectedKey(IList list)
        {
            return Sort(list).ToArray();
        }

        public override (DateTime FirstExecutesAt, DateTime LastExecutesAt) GetExecutesAt(IList list, DateTime startsAt, int n)
        {
            var sortedIntervals = Sort(list).ToList();
            if (sortedIntervals.Count == 0)
            {
                throw new InvalidOperationException($"Any Items of {nameof(list)} are not contained to {nameof(Intervals)}.");
            }
            // Payment 1 and payment n go through the same calculation, so the first and last dates
            // follow one rule.
            var firstExecutesAt = GetNthDate(sortedIntervals, startsAt, 1);
            var lastExecutesAt = GetNthDate(sortedIntervals, startsAt, n);

            return (firstExecutesAt, lastExecutesAt);
        }

        private DateTime GetNthDate(List<string> sortedIntervals, DateTime startsAt, int n)
        {
            // Each key becomes a date in the start month, and the first one not before startsAt is
            // payment 1. These dates have no time of day, so a key on the start day counts only if
            // startsAt is at midnight.
            var sortedDateTime = sortedIntervals.Select(d => SetDayFromMcashSchedule(startsAt, d)).ToList();
            var startIndex = sortedDateTime.FindIndex(d => d >= startsAt);
            if (startIndex == -1)
            {
                // When every key falls before the start in its month, counting begins with the
                // first key of the next month: for keys ["5"] and a start on the 10th, payment 1
                // is the 5th of the following month.
                startIndex = sortedDateTime.Count;
            }
            // Example: keys ["5","L"] with a start on 10 January give startIndex 1; for n=3,
            // monthAdd is (3+1-1)/2 = 1 and the index is 1, so the date is the last day of
            // February.
            var monthAdd = (n + startIndex - 1) / sortedDateTime.Count;
            var sequenceNumber = (n + startIndex - 1) % sortedDateTime.Count;
            // AddMonths only chooses the month; the day is replaced next, so a start on the 31st
            // still lands in the right month.
            var baseDateTime = startsAt.AddMonths(monthAdd);

            return SetDayFromMcashSchedule(baseDateTime, sortedIntervals[sequenceNumber]);
        }

        private DateTime SetDayFromMcashSchedule(DateTime dateTime, string schedule)
        {
            return new DateTime(dateTime.Year, dateTime.Month, ConvertToDay(dateTime, schedule));
        }

        private int ConvertToDay(DateTime dateTime, string schedule)
        {
            // Keys arrive through Sort, so each is a number or "L"; the numeric keys go up to 25
            // and exist in every month.
            if (!int.TryParse(schedule, out var day))
            {
                if (schedule == LastDay)
                {
                    day = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
                }
            }

            return day;
        }

        private IOrderedEnumerable<string> Sort(IList list)
        {
            if (list is null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            return list.OfType<KeyValuePair<string, string>>()
                       .Where(i => Intervals.ContainsKey(i.Key))
                       .Select(x => x.Key)
                       .OrderBy(x => x, new MonthlyScheduleComparer());
        }

        private class MonthlyScheduleComparer : IComparer<string>
        {
            public int Compare(string? x, string? y)
            {
                if (x == y)
                {
                    return 0;
                }
                // "L" is always larger
                if (x == LastDay)
                {
                    return 1;
                }
                if (y == LastDay)
                {
                    return -1;
                }
                // Other keys are compared as numbers, so "5" sorts before "10", which a string
                // comparison would reverse.
                _ = int.TryParse(x, out var xDay);
                _ = int.TryParse(y, out var yDay);
                return xDay.CompareTo(yDay);
            }
        }
    }
}
