/*
 * Renders an McashAdjustmentScheduler's repeat interval as a comma-separated list of labels. A
 * non-empty WeeklyInterval wins, and each of its entries is mapped to a weekday label. Otherwise a
 * non-null MonthlyInterval is listed, with any "L" or "l" entry replaced by one fixed label and
 * every other entry given a day suffix.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Presentation.Converter
{
    public class McashAdjustmentSchedulerIntervalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as McashAdjustmentScheduler;

            if (data != null)
            {
                if (data.WeeklyInterval != null && data.WeeklyInterval.Length > 0)
                    return string.Join(",", data.WeeklyInterval.Select(e => ToDayOfWeekString(e)));
                else if (data.MonthlyInterval != null)
                    return string.Join(",", data.MonthlyInterval.Select(e => (e.ToUpper() == "L" ? "말일" : e + "일")));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Weekday numbers run from "1" to "7"; any other text becomes an empty entry, which leaves
        /// a blank between commas.
        /// </summary>
        private string ToDayOfWeekString(string dayNumber)
        {
            switch (dayNumber)
            {
                case "1":
                    return "일";
                case "2":
                    return "월";
                case "3":
                    return "화";
                case "4":
                    return "수";
                case "5":
                    return "목";
                case "6":
                    return "금";
                case "7":
                    return "토";
                default:
                    return string.Empty;
            }
        }
    }
}
