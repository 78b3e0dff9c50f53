using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObleMex.Behavior
{
    /// <summary>
    /// Calendar 컨트롤에서 마우스 캡처가 남아 다음 클릭이 무시되는 문제를 막기 위해,
    /// 마우스 버튼을 놓을 때 캡처를 해제함.
    /// </summary>
    public class CalendarReleaseFocusBehavior : Behavior<Calendar>
    {
        /// <summary>
        /// Listen in the preview phase so the release happens even when the calendar handles the
        /// mouse-up itself.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseUp += AssociatedObject_PreviewMouseUp;
        }

        protected override void OnDetaching()
        {
            // Unhook on detach so the calendar does not keep this behavior alive.
            AssociatedObject.PreviewMouseUp -= AssociatedObject_PreviewMouseUp;
        }

        private void AssociatedObject_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Release only a capture held by the calendar or its item; a capture owned by another
            // element is left alone.
            if (Mouse.Captured is Calendar || Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
        }
    }
}
