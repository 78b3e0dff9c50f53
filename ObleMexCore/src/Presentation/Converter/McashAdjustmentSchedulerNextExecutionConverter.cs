/*
 * Produces the next-run text for a scheduler row from a multi-binding whose first value is the
 * McashAdjustmentScheduler and whose second is the member's EmploymentStatus. With a pending
 * NextExecutionDate it shows the upcoming run number and date. With no date pending and the
 * schedule not COMPLETED, it gives the reason when the member is on leave or unemployed, and
 * otherwise returns null.
 */
using System.Globalization;
using System.Windows.Data;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Converter
{
    public class McashAdjustmentSchedulerNextExecutionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            var data = values[0] as McashAdjustmentScheduler;

            if (data != null)
            {
                if (data.NextExecutionDate != null)
                {
                    // The run number is one past ExecutionCount, so a scheduler that has run twice
                    // shows 3 and the adjustment label, with the date on a second line.
                    return string.Format("{0}{1}\n{2}",
                        data.ExecutionCount + 1,
                        Resources.time_adjustment,
                        data.NextExecutionDate.Value.ToString(Resources.string_format_date_ddd));
                }
                else
                {
                    // This is read only when no date is pending, so in that case the binding must
                    // supply at least two values.
                    var memberStatusValue = values[1];

                    if (memberStatusValue is EmploymentStatus)
                    {
                        var memberStatus = (EmploymentStatus)memberStatusValue;

                        if (data.SchedulerStatus != McashAdjustmentStatus.COMPLETED)
                        {
                            if (memberStatus == EmploymentStatus.LeaveOfAbsence)
                                return Resources.agent_leave_of_absense;
                            else if (memberStatus == EmploymentStatus.Unemployed)
                                return Resources.agent_unemployed;
                        }
                    }
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
