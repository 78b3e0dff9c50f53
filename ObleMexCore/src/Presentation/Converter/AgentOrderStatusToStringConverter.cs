/*
 * Turns an AgentOrderStatus value into its localized display text for a one-way binding. ON_ORDER
 * and OFF_ORDER each map to their own resource string, any other enum value or non-enum input
 * yields null, and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Converter
{
    public class AgentOrderStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AgentOrderStatus)
            {
                switch ((AgentOrderStatus)value)
                {
                    case AgentOrderStatus.ON_ORDER:
                        return Resources.agent_order_status_on_order;
                    case AgentOrderStatus.OFF_ORDER:
                        return Resources.agent_order_status_off_order;
                    default:
                        break;
                }
            }

            // Null is also what the rejecting-aware multi-value converter passes on unchanged.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
