/*
 * Opens the newly selected row's context menu when a selection change follows a right mouse button
 * release. MouseRightButtonUp sets _released, and the next SelectionChanged uses the first added
 * item to find its row. Each selection change clears the flag, whether or not a menu opened.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public sealed class OpenContextMenuOnDataGridRowBehavior : Behavior<DataGrid>
    {
        private bool _released;

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            this.AssociatedObject.MouseRightButtonUp += AssociatedObject_MouseRightButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            this.AssociatedObject.MouseRightButtonUp -= AssociatedObject_MouseRightButtonUp;
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_released && 0 < e.AddedItems.Count)
            {
                object model = e.AddedItems[0];

                if (this.AssociatedObject.ItemContainerGenerator.ContainerFromItem(model) is DataGridRow row)
                {
                    // Closing first makes the assignment below a real change, so a menu that is
                    // already open is opened again.
                    if (row.ContextMenu.IsOpen)
                    {
                        row.ContextMenu.IsOpen = false;
                    }

                    row.ContextMenu.IsOpen = true;
                }
            }

            _released = false;
        }

        private void AssociatedObject_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            _released = true;
        }
    }
}
