/*
 * Lets XAML switch off keyboard input for an element. Setting the attached IsEnabled to false
 * hooks a PreviewKeyDown handler that marks every key as handled; setting it back to true only
 * removes that handler.
 */
using System.Windows;
using System.Windows.Input;

namespace ObleMex.Helper
{
    public class KeyboardHelper
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(KeyboardHelper),
                new FrameworkPropertyMetadata(true, ChangedIsEnabledProperty));

        private static void ChangedIsEnabledProperty(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var element = obj as FrameworkElement;
            // The handler is always removed first, so repeated false settings never subscribe it
            // twice.
            element.PreviewKeyDown -= Element_PreviewKeyDown;
            if (e.NewValue != null && (bool)e.NewValue == false)
            {
                element.PreviewKeyDown += Element_PreviewKeyDown;
            }
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        private static void Element_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
