/*
 * Whenever the selection of the attached Selector changes, moves keyboard focus to the Target
 * TextBox and places the caret after its last character. In design mode the handler is never
 * added, so selection changes there do nothing.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class FocusOnSelectionChangedBehavior : Behavior<Selector>
    {
        /// <summary>
        /// Target 으로 지정할 TextBox
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(TextBox), typeof(FocusOnSelectionChangedBehavior));

        /// <summary>
        /// Target 으로 지정할 TextBox
        /// </summary>
        public TextBox? Target
        {
            get => (TextBox)GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // This returns before subscribing, so in the designer the behavior is attached but
            // inert.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Removing a handler that was never added, as in design mode, has no effect.
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Target != null)
            {
                // The caret goes to the end before focusing. Example: for Text "abc", CaretIndex
                // becomes 3, just after the c.
                Target.CaretIndex = Target.Text.Length;
                // While Target is unset, selection changes are ignored.
                Target.Focus();
            }
        }
    }
}
