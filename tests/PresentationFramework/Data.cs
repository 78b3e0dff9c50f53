/*
 * Declares WPF's value and multi-value converter interfaces with matching signatures, so converter
 * classes can implement them outside WPF.
 */
using System;
using System.Globalization;

// Test-only shim (see the project file): the types ObleMexCore's converters derive from.
namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
        object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ValueConversionAttribute : Attribute
    {
        /// <summary>
        /// The source and target types are accepted and then discarded, and nothing reads them.
        /// </summary>
        public ValueConversionAttribute(Type sourceType, Type targetType)
        {
        }
    }
}
