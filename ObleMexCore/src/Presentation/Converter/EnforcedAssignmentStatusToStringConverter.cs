/*
 * Builds the enforced-assignment status text from a multi-binding, finding the status and an
 * optional wait-start time by their types. CONFIRM shows the confirm label. NOT_CONFIRM shows the
 * not-confirm label followed by the time waited, as hours:minutes measured against server time. A
 * missing status or NONE shows a dash.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Converter
{
    public class EnforcedAssignmentStatusToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var status = values.Where(v => v is EnforcedAssignmentStatus?).FirstOrDefault() as EnforcedAssignmentStatus?;

            if (status == null)
                return "-";

            if (status.HasValue)
            {
                switch (status.GetValueOrDefault())
                {
                    case EnforcedAssignmentStatus.NONE:
                        break;

                    case EnforcedAssignmentStatus.NOT_CONFIRM:
                        // The first DateTime among the values is taken as the moment waiting
                        // started; without it the elapsed part is shown as a dash.
                        var notConfirmWaitTime = values.Where(v => v is DateTime?).FirstOrDefault() as DateTime?;

                        if (null == notConfirmWaitTime)
                            return Resources.not_confirm + "( - )";

                        var waitTime = (DateTime)ServerDateTime.Now - notConfirmWaitTime;
                        var minutes = waitTime.Value.Minutes;
                        // Whole days are folded into the hour count so long waits keep counting
                        // up: 1 day 2 h 5 min gives 26 hours and 5 minutes, shown as (26:05).
                        var hours = waitTime.Value.Days * 24;
                        hours += waitTime.Value.Hours;
                        return Resources.not_confirm + "(" + hours.ToString("#00") + ":" + minutes.ToString("00") + ")";

                    case EnforcedAssignmentStatus.CONFIRM:
                        return Resources.confirm;
                }
            }

            return "-";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
