/*
 * When the right mouse button is released over a DataGrid, walks up the visual tree from the
 * element that received the click. If it finds a cell, that cell's column becomes the grid's
 * CurrentColumn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class CurrentColumnChangeBehavior : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseRightButtonUp += AssociatedObject_PreviewMouseRightButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseRightButtonUp -= AssociatedObject_PreviewMouseRightButtonUp;
        }

        private void AssociatedObject_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource must be a DependencyObject, because the cast throws otherwise.
            DependencyObject? current = (DependencyObject)e.OriginalSource;

            while (current != null)
            {
                // Stopping at a column header means a right-click on a header leaves CurrentColumn
                // unchanged rather than climbing further.
                if (current is DataGridCell || current is DataGridColumnHeader)
                {
                    break;
                }

                // GetParent returns null at the tree root, which ends the loop with no cell found.
                current = VisualTreeHelper.GetParent(current);
            }

            if (current is DataGridCell cell)
            {
                AssociatedObject.CurrentColumn = cell.Column;
            }
        }
    }
}
