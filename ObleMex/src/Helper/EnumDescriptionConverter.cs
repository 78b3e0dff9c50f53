using System;
using System.Globalization;
using System.Windows.Data;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Helper
{
    /// <summary>
    /// Shows an enum value by its localized description; null stays null and any other value is
    /// passed through unchanged.
    /// </summary>
    public class EnumDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum @enum)
            {
                return @enum.GetLocalizedDescription();
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
