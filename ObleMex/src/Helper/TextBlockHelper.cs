/*
 * Marks a TextBlock as required: when the attached Required property turns true, a trailing * is
 * added to its text and the whole Foreground is set to the application's MainRedBrush resource.
 */
using System.Windows;
using WPF = System.Windows.Controls;

namespace ObleMex.Helper
{
    public class TextBlockHelper
    {
        private const string RequiredMark = "*";

        public static readonly DependencyProperty RequiredProperty =
            DependencyProperty.RegisterAttached("Required", typeof(bool), typeof(TextBlockHelper),
                new FrameworkPropertyMetadata(false, ChangedRequiredProperty));

        private static void ChangedRequiredProperty(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Only the switch to true acts; setting the property back to false leaves text and
            // colour as they are.
            if ((bool)e.NewValue)
            {
                if ((obj as WPF.TextBlock) is WPF.TextBlock element)
                {
                    // Empty text becomes just the mark; otherwise the mark is appended once, so
                    // Name becomes Name* and Name* stays unchanged.
                    if (string.IsNullOrEmpty(element.Text))
                    {
                        element.Text = RequiredMark;
                    }
                    else if (!element.Text.EndsWith(RequiredMark))
                    {
                        element.Text += RequiredMark;
                    }

                    element.Foreground = Application.Current.Resources["MainRedBrush"] as System.Windows.Media.Brush;
                }
            }
        }

        public static void SetRequired(DependencyObject obj, bool value)
        {
            obj.SetValue(RequiredProperty, value);
        }

        public static bool GetRequired(DependencyObject obj)
        {
            return (bool)obj.GetValue(RequiredProperty);
        }
    }
}
