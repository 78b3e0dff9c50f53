/*
 * Clears the PasswordBox given in PasswordControl each time the attached Button is clicked. The
 * click handler is added on attach and removed on detach.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    /// <summary>
    /// Button 을 클릭 시 PasswordBox.Clear 호출
    /// </summary>
    public class PasswordClearBehavior : Behavior<Button>
    {
        /// <summary>
        /// As a dependency property, this can be set by binding to another element in XAML.
        /// </summary>
        public static readonly DependencyProperty PasswordControlProperty =
            DependencyProperty.Register("PasswordControl", typeof(PasswordBox), typeof(PasswordClearBehavior));

        public PasswordBox? PasswordControl
        {
            get => (PasswordBox)GetValue(PasswordControlProperty);
            set => SetValue(PasswordControlProperty, value);
        }

        private void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            // While PasswordControl is null, clicks do nothing.
            PasswordControl?.Clear();
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Click += AssociatedObject_Click;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Click -= AssociatedObject_Click;
        }
    }
}
