/*
 * Makes a PasswordBox's password bindable through the attached Password property and mirrors its
 * length into PasswordLength. A change from a binding flows through OnPasswordPropertyChanged into
 * PasswordBox.Password. A user edit flows through the PasswordChanged handler back into the
 * attached property. The private IsUpdating flag tells the two directions apart, so neither echoes
 * into the other. Space is blocked, and two more attached properties carry content alignment and
 * placeholder font size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleMex.Helper
{
    public class PasswordBoxHelper
    {
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(PasswordBoxHelper),
                new UIPropertyMetadata(HorizontalAlignment.Left));

        /// <summary>
        /// The value is stored as HorizontalAlignment, so the getter returns that type.
        /// </summary>
        public static HorizontalAlignment GetHorizontalContentAlignment(DependencyObject obj) { return (HorizontalAlignment)obj.GetValue(HorizontalContentAlignmentProperty); }

        public static void SetHorizontalContentAlignment(DependencyObject obj, HorizontalAlignment value) { obj.SetValue(HorizontalContentAlignmentProperty, value); }

        /// <summary>
        /// Defaults to 10.0; PasswordChanged sets it to 11 after any edit.
        /// </summary>
        public static readonly DependencyProperty PlaceHolderFontSizeProperty =
            DependencyProperty.RegisterAttached("PlaceHolderFontSize", typeof(double), typeof(PasswordBoxHelper), new PropertyMetadata(10.0));

        public static double GetPlaceHolderFontSize(DependencyObject obj) { return (double)obj.GetValue(PlaceHolderFontSizeProperty); }

        public static void SetPlaceHolderFontSize(DependencyObject obj, double value) { obj.SetValue(PlaceHolderFontSizeProperty, value); }

        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxHelper), new PropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        /// <summary>
        /// True only while PasswordChanged writes the attached Password, so the change callback
        /// skips copying that value back into the box.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxHelper));

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// Runs only when Password changes value, so the box is wired up once the property first
        /// moves away from its default empty string.
        /// </summary>
        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is PasswordBox passwordBox)
            {
                // Both handlers are detached before Password is assigned, so that assignment
                // cannot raise PasswordChanged here. They are reattached afterwards, so each stays
                // subscribed exactly once.
                passwordBox.PreviewKeyDown -= PasswordBox_PreviewKeyDown;
                passwordBox.PasswordChanged -= PasswordChanged;

                if (!GetIsUpdating(passwordBox))
                {
                    passwordBox.Password = (string)e.NewValue;
                    SetPasswordLength(passwordBox, passwordBox.Password.Length);
                }

                passwordBox.PreviewKeyDown += PasswordBox_PreviewKeyDown;
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }


        public static readonly DependencyProperty PasswordLengthProperty =
            DependencyProperty.RegisterAttached("PasswordLength", typeof(int), typeof(PasswordBoxHelper), new UIPropertyMetadata(0));

        public static int GetPasswordLength(DependencyObject obj) { return (int)obj.GetValue(PasswordLengthProperty); }

        public static void SetPasswordLength(DependencyObject obj, int value) { obj.SetValue(PasswordLengthProperty, value); }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            // Wrapping the write in IsUpdating stops OnPasswordPropertyChanged from resetting the
            // box to the value it has just reported.
            SetIsUpdating(passwordBox, true);
            SetPassword(passwordBox, passwordBox.Password);
            SetPasswordLength(passwordBox, passwordBox.Password.Length);
            SetIsUpdating(passwordBox, false);
            SetPlaceHolderFontSize(passwordBox, 11);
        }

        private static void PasswordBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed at key level, so it never reaches the password.
            e.Handled = e.Key == Key.Space;
        }
    }
}
