// Stand-in for ChromeTabs, written for this project.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ChromeTabs
{
    /// <summary>
    /// A tab strip with an add button and a close button per tab, showing the selected item below.
    /// Dragging a tab along the strip reorders it through <see cref="ReorderTabsCommand"/>; dragging
    /// it out of the strip raises <see cref="TabTearOff"/>.
    /// </summary>
    public class ChromeTabControl : Selector
    {
        public static readonly DependencyProperty AddTabCommandProperty =
            DependencyProperty.Register(nameof(AddTabCommand), typeof(ICommand), typeof(ChromeTabControl));

        public static readonly DependencyProperty CloseTabCommandProperty =
            DependencyProperty.Register(nameof(CloseTabCommand), typeof(ICommand), typeof(ChromeTabControl));

        public static readonly DependencyProperty ReorderTabsCommandProperty =
            DependencyProperty.Register(nameof(ReorderTabsCommand), typeof(ICommand), typeof(ChromeTabControl));

        public static readonly RoutedEvent TabTearOffEvent =
            EventManager.RegisterRoutedEvent(nameof(TabTearOff), RoutingStrategy.Bubble, typeof(TabTearOffEventHandler), typeof(ChromeTabControl));

        static ChromeTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChromeTabControl), new FrameworkPropertyMetadata(typeof(ChromeTabControl)));
        }

        /// <summary>
        /// Run by the add button.
        /// </summary>
        public ICommand AddTabCommand
        {
            get => (ICommand)GetValue(AddTabCommandProperty);
            set => SetValue(AddTabCommandProperty, value);
        }

        /// <summary>
        /// Run by a tab's close button, with the tab's item as parameter.
        /// </summary>
        public ICommand CloseTabCommand
        {
            get => (ICommand)GetValue(CloseTabCommandProperty);
            set => SetValue(CloseTabCommandProperty, value);
        }

        /// <summary>
        /// Run with a <see cref="TabReorder"/> when a tab is dropped at another place of the strip.
        /// </summary>
        public ICommand ReorderTabsCommand
        {
            get => (ICommand)GetValue(ReorderTabsCommandProperty);
            set => SetValue(ReorderTabsCommandProperty, value);
        }

        /// <summary>
        /// Raised when a tab is dragged out of the strip; the control does not remove the item.
        /// </summary>
        public event TabTearOffEventHandler TabTearOff
        {
            add => AddHandler(TabTearOffEvent, value);
            remove => RemoveHandler(TabTearOffEvent, value);
        }

        protected override DependencyObject GetContainerForItemOverride() => new ChromeTabItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is ChromeTabItem;

        /// <summary>
        /// The tab goes to the place of the last tab whose left edge is left of the mouse (the
        /// first place when the mouse is left of every tab).
        /// </summary>
        internal void ReorderTab(ChromeTabItem tab)
        {
            var fromIndex = ItemContainerGenerator.IndexFromContainer(tab);
            var toIndex = 0;
            for (var i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is ChromeTabItem other && Mouse.GetPosition(other).X >= 0)
                {
                    toIndex = i;
                }
            }

            if (fromIndex < 0 || fromIndex == toIndex)
            {
                return;
            }

            var reorder = new TabReorder(fromIndex, toIndex);
            if (ReorderTabsCommand?.CanExecute(reorder) == true)
            {
                ReorderTabsCommand.Execute(reorder);
            }
        }

        internal void TearOffTab(ChromeTabItem tab, Point screenPosition)
        {
            var item = ItemContainerGenerator.ItemFromContainer(tab);
            RaiseEvent(new TabTearOffEventArgs(TabTearOffEvent, item, screenPosition));
        }
    }
}
