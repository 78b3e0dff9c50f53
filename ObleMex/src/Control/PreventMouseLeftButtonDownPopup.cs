/*
 * A Popup that marks a left-button press as handled whenever the base handling of that press
 * closes it, so the dismissing click is not also acted on elsewhere.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObleMex.Control
{
    /// <summary>
    /// MouseLeftButtonDown 이벤트 발생 시, 처리되지 않도록 하는 컨트롤
    /// </summary>
    public class PreventMouseLeftButtonDownPopup : Popup
    {
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var isOpened = IsOpen;

            base.OnPreviewMouseLeftButtonDown(e);

            if (isOpened && IsOpen == false)
            {
                e.Handled = true;
            }
        }
    }
}
