// Stand-in for ChromeTabs, written for this project.
using System.Windows;

namespace ChromeTabs
{
    public delegate void TabTearOffEventHandler(object sender, TabTearOffEventArgs e);

    /// <summary>
    /// Data of <see cref="ChromeTabControl.TabTearOffEvent"/>: the item of the tab dragged out of the
    /// strip and the mouse position on the screen, in device pixels, where it left.
    /// </summary>
    public class TabTearOffEventArgs : RoutedEventArgs
    {
        public TabTearOffEventArgs(RoutedEvent routedEvent, object item, Point screenPosition) : base(routedEvent)
        {
            Item = item;
            ScreenPosition = screenPosition;
        }

        public object Item { get; }

        public Point ScreenPosition { get; }

        protected override void InvokeEventHandler(System.Delegate genericHandler, object genericTarget)
        {
            ((TabTearOffEventHandler)genericHandler)(genericTarget, this);
        }
    }
}
