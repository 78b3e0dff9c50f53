/*
 * Lets the user toggle several CheckBoxes in a DataGrid by pressing the left button on one and
 * dragging across others. The press handler toggles the hit checkbox, captures the mouse and marks
 * the gesture active. The move handler toggles each further checkbox the pointer enters, and
 * losing capture ends the gesture. The two fields are the state these three handlers share.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class DataGridCheckboxDragSelectBehavior : Behavior<DataGrid>
    {
        private bool _isCheckboxClicked = false;
        /// <summary>
        /// Checkbox under the pointer at the last press or move, or null when the pointer is over
        /// none. It makes a checkbox toggle once on entry, not on every move inside it.
        /// </summary>
        private CheckBox? _currentCheckBox = null;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += AssociatedObject_PreviewMouseMove;
            AssociatedObject.LostMouseCapture += AssociatedObject_LostMouseCapture;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= AssociatedObject_PreviewMouseMove;
            AssociatedObject.LostMouseCapture -= AssociatedObject_LostMouseCapture;
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isCheckboxClicked = false;
            _currentCheckBox = null;

            var hit = VisualTreeHelper.HitTest(AssociatedObject, e.GetPosition(AssociatedObject));
            // Presses on a column header pass through with the state left cleared, so no drag
            // gesture starts.
            if (GetParentOfType<DataGridColumnHeader>(hit?.VisualHit) != null)
            {
                return;
            }
            var findCheckBox = GetParentOfType<CheckBox>(hit?.VisualHit);
            if (findCheckBox != null)
            {
                _currentCheckBox = findCheckBox;
                _isCheckboxClicked = true;
                // Toggling flips true and false, while an indeterminate (null) box stays null.
                // Marking the event handled keeps the press from reaching the CheckBox, so it is
                // not toggled a second time by its own click.
                findCheckBox.IsChecked = findCheckBox.IsChecked is { } isChecked ? !isChecked : null;
                // Capture keeps move events coming to the grid while the button is held, until
                // LostMouseCapture resets the state.
                AssociatedObject.CaptureMouse();
                e.Handled = true;
            }
        }

        private void AssociatedObject_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_isCheckboxClicked == false)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var hit = VisualTreeHelper.HitTest(AssociatedObject, e.GetPosition(AssociatedObject));
                if (GetParentOfType<DataGridColumnHeader>(hit?.VisualHit) != null)
                {
                    return;
                }
                var findCheckBox = GetParentOfType<CheckBox>(hit?.VisualHit);
                // Example: pressing on box A, dragging over B and back to A toggles A, then B,
                // then A again, since _currentCheckBox is B or null when A is re-entered.
                if (findCheckBox != null && _currentCheckBox != findCheckBox)
                {
                    findCheckBox.IsChecked = findCheckBox.IsChecked is { } isChecked ? !isChecked : null;
                }
                // This is assigned even when null, so leaving a box and entering it again toggles
                // it again.
                _currentCheckBox = findCheckBox;
            }
        }

        private void AssociatedObject_LostMouseCapture(object sender, MouseEventArgs e)
        {
            _isCheckboxClicked = false;
            _currentCheckBox = null;
        }

        /// <summary>
        /// Recursively walks up from element, never testing element itself. Where there is no
        /// visual parent it uses the logical Parent. It returns the first ancestor that is T or a
        /// subclass of T, or null if there is none.
        /// </summary>
        public T GetParentOfType<T>(DependencyObject? element) where T : DependencyObject
        {
            if (element is null)
            {
                return default;
            }

            var type = typeof(T);
            var parent = VisualTreeHelper.GetParent(element) ?? (element as FrameworkElement)?.Parent;
            if (parent is null)
            {
                return default;
            }

            if (parent.GetType() == type || parent.GetType().IsSubclassOf(type))
            {
                return parent as T;
            }

            return GetParentOfType<T>(parent);
        }
    }
}
