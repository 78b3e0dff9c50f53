/*
 * Picks the agent status text from a multi-binding, finding the first AgentStatus and the first
 * AgentOrderStatus by type, so binding order does not matter. An agent that is REJECTING_ORDERS
 * shows the rejecting text whatever its order status is. Otherwise the order status is translated
 * by AgentOrderStatusToStringConverter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Converter
{
    public class AgentOrderStatusWithRejectingOrderToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var memberOrderStatus = values.Where(v => v is AgentOrderStatus).FirstOrDefault();
            var status = values.Where(v => v is AgentStatus).FirstOrDefault();

            if (status is AgentStatus
                && (AgentStatus)status == AgentStatus.REJECTING_ORDERS)
            {
                return Resources.rejecting;
            }

            if (memberOrderStatus is AgentOrderStatus)
            {
                var converter = new AgentOrderStatusToStringConverter();
                return converter.Convert(memberOrderStatus, targetType, parameter, culture);
            }

            // Null when the agent is not rejecting and no AgentOrderStatus is among the values.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
