/*
 * Scrolls the attached ItemsControl's ScrollViewer back to the top when its items view reports a
 * current-item change while holding no items.
 */
using System.Windows.Controls;
using ObleMex.Helper;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class ItemsControlScrollToTopBehavior : Behavior<ItemsControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Items.CurrentChanged += Items_CurrentChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Items.CurrentChanged -= Items_CurrentChanged;
        }

        private void Items_CurrentChanged(object sender, System.EventArgs e)
        {
            // Only an empty collection triggers the scroll, so current-item changes while items
            // remain are ignored.
            if (sender is ItemCollection ic && ic.Count == 0)
            {
                var scroll = AssociatedObject.GetVisualChild<ScrollViewer>();
                // If the helper finds no ScrollViewer, nothing happens.
                scroll?.ScrollToTop();
            }
        }
    }
}
