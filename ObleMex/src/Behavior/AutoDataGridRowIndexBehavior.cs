/*
 * Writes a one-based row number into each DataGrid row header as the grid prepares that row.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;

namespace ObleMex.Behavior
{
    public class AutoDataGridRowIndexBehavior : Microsoft.Xaml.Behaviors.Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.LoadingRow += AssociatedObject_LoadingRow;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.LoadingRow -= AssociatedObject_LoadingRow;
        }

        private void AssociatedObject_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row, index 0, gets the header "1".
            e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }
    }
}
