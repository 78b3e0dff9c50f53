/*
 * Maps each BillingAmountPayMethod (cash, card, prepaid, unknown) to its localized label for
 * display. The switch has no default branch, so an enum value outside these four, or a value that
 * is not a BillingAmountPayMethod at all, falls through to null. ConvertBack is not supported and
 * simply returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Converter
{
    public class BillingAmountPayMethodToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BillingAmountPayMethod)
            {
                switch ((BillingAmountPayMethod)value)
                {
                    case BillingAmountPayMethod.CASH:
                        return Resources.billing_amount_pay_method_cash;
                    case BillingAmountPayMethod.CARD:
                        return Resources.billing_amount_pay_method_card;
                    case BillingAmountPayMethod.PREPAID:
                        return Resources.billing_amount_pay_method_prepaid;
                    // UNKNOWN has its own label rather than sharing the null result of unlisted
                    // values.
                    case BillingAmountPayMethod.UNKNOWN:
                        return Resources.billing_amount_pay_method_unknown;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
