/*
 * Computes weekly execution days from weekday keys "1" to "7", where key k stands for DayOfWeek
 * k-1, so "1" is Sunday. One lazily created instance holds the key table. GetExecutesAt filters
 * the caller's list to known keys and turns them into sorted DayOfWeek values. It then asks
 * GetNthDate for payment 1 and payment n, and GetNthDate starts from GetFirstDate, the first
 * selected weekday on or after the start date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Model
{
    public sealed class McashWeeklyAdjustmentSchedule : McashAdjustmentScheduleBase
    {
        private static readonly Lazy<McashWeeklyAdjustmentSchedule> _lazy = new(() => new());

        private IDictionary<string, string>? _intervals;

        public static McashWeeklyAdjustmentSchedule Instance => _lazy.Value;

        public override IDictionary<string, string> Intervals
        {
            get => _intervals ??= new Dictionary<string, string>()
            {
                ["2"] = "월",
                ["3"] = "화",
                ["4"] = "수",
                ["5"] = "목",
                ["6"] = "금",
                ["7"] = "토",
                ["1"] = "일",
            };
        }

        public override McashAdjustmentInterval Interval => McashAdjustmentInterval.Weekly;

        private McashWeeklyAdjustmentSchedule()
        {
        }

        public override string[] GetSelectedKey(IList list)
        {
            var items = list.OfType<KeyValuePair<string, string>>()
                            .Where(i => Intervals.ContainsKey(i.Key))
                            .OrderBy(i => i.Key)
                            .Select(i => i.Key).ToArray();

            return items;
        }

        public override (DateTime FirstExecutesAt, DateTime LastExecutesAt) GetExecutesAt(IList list, DateTime startsAt, int n)
        {
            var sortedIntervals = list.OfType<KeyValuePair<string, string>>()
                                      .Where(i => Intervals.ContainsKey(i.Key))
                                      .Select(i => ((DayOfWeek)(Convert.ToInt32(i.Key) - 1)))
                                      .OrderBy(i => i)
                                      .ToList();
            if (sortedIntervals.Count == 0)
            {
                throw new InvalidOperationException($"Any Items of {nameof(list)} are not contained to {nameof(Intervals)}.");
            }
            var firstExecutesAt = GetNthDate(sortedIntervals, startsAt, 1);
            var lastExecutesAt = GetNthDate(sortedIntervals, startsAt, n);

            return (firstExecutesAt, lastExecutesAt);
        }

        private DateTime GetNthDate(List<DayOfWeek> sortedIntervals, DateTime startsAt, int n)
        {
            // Example: days [Monday, Thursday] with a start on a Wednesday give a first date on
            // the Thursday, at index 1. For n=3, weekAdd is 1 and the index is (3+1-1)%2 = 1, so
            // the result is the Thursday one week later.
            var firstDate = GetFirstDate(sortedIntervals, startsAt);
            var firstIndex = sortedIntervals.IndexOf(firstDate.DayOfWeek);
            var weekAdd = (n - 1) / sortedIntervals.Count;
            var sequenceNumber = (n + firstIndex - 1) % sortedIntervals.Count;
            var nthDate = firstDate.AddDays(weekAdd * 7);

            // Walks forward at most six days from the week-shifted first date to the wanted
            // weekday.
            while (nthDate.DayOfWeek != sortedIntervals[sequenceNumber])
            {
                nthDate = nthDate.AddDays(1);
            }

            return nthDate;
        }

        private DateTime GetFirstDate(List<DayOfWeek> sortedIntervals, DateTime startsAt)
        {
            // When every selected day comes earlier in the week than the start day, this wraps to
            // the earliest selected day of the next week.
            var startIndex = sortedIntervals.FindIndex(d => d >= startsAt.DayOfWeek);
            if (startIndex == -1)
            {
                startIndex = 0;
            }
            var nthDate = startsAt;
            while (nthDate.DayOfWeek != sortedIntervals[startIndex])
            {
                nthDate = nthDate.AddDays(1);
            }
            return nthDate;
        }
    }
}
