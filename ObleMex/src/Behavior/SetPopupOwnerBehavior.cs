/*
 * Makes a window an owned child of the application's main window, controlled by HasOwner, which
 * defaults to true, so attaching alone sets the owner. OnAttached applies the value present at
 * attach time. The change callback sets the owner when the value becomes true and clears it when
 * it becomes false. The main window is never made its own owner.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class SetPopupOwnerBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty HasOwnerProperty =
            DependencyProperty.Register("HasOwner", typeof(bool), typeof(SetPopupOwnerBehavior), new PropertyMetadata(true, OnHasOwnerChangedCallback));

        public bool HasOwner
        {
            get => (bool)GetValue(HasOwnerProperty);
            set => SetValue(HasOwnerProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (HasOwner && Application.Current.MainWindow != AssociatedObject)
            {
                AssociatedObject.Owner = Application.Current.MainWindow;
            }
        }

        /// <summary>
        /// Runs only when the value changes. The value present on attach is applied in
        /// OnAttached.
        /// </summary>
        private static void OnHasOwnerChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Does nothing while the behavior is not attached to a window.
            if ((sender as SetPopupOwnerBehavior)?.AssociatedObject is not Window window)
                return;

            if ((bool)e.NewValue)
            {
                if (Application.Current.MainWindow != window)
                {
                    window.Owner = Application.Current.MainWindow;
                }
            }
            else
            {
                window.Owner = null;
            }
        }
    }
}
