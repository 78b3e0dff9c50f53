/*
 * Keeps a UI element from using mouse-wheel input itself and passes the wheel on to its ancestors
 * instead.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;

            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the preview handled stops controls inside the element, such as an inner
            // scroll viewer, from acting on the wheel; the copy raised below with the same device,
            // timestamp and delta bubbles from the element up through its ancestors.
            e.Handled = true;

            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            AssociatedObject.RaiseEvent(eventArg);
        }
    }
}
