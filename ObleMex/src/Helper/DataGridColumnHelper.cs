/*
 * Declares two attached properties with no default and no change callback: Tag holds any object
 * and Name holds a string. They only store values on a DependencyObject, and XAML or other code
 * reads them back through the getters.
 */
using System.Windows;

namespace ObleMex.Helper
{
    public static class DataGridColumnHelper
    {
        public static readonly DependencyProperty TagProperty =
           DependencyProperty.RegisterAttached("Tag", typeof(object), typeof(DataGridColumnHelper), new PropertyMetadata());

        public static object GetTag(DependencyObject obj) { return obj.GetValue(TagProperty); }

        public static void SetTag(DependencyObject obj, object value) { obj.SetValue(TagProperty, value); }

        public static readonly DependencyProperty NameProperty =
           DependencyProperty.RegisterAttached("Name", typeof(string), typeof(DataGridColumnHelper), new PropertyMetadata());

        public static string GetName(DependencyObject obj) { return (string)obj.GetValue(NameProperty); }

        public static void SetName(DependencyObject obj, string value) { obj.SetValue(NameProperty, value); }
    }
}
