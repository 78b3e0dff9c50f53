/*
 * Shows whether agreement is required as text: true gives the mandatory label, false gives the
 * optional one, and a non-bool value gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Converter
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class AgreeRequiredToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool agreeRequired)
            {
                return agreeRequired ? Resources.mandatory : Resources.option;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported, and any attempt to write back throws.
            throw new NotSupportedException();
        }
    }
}
