/*
 * A DataGrid cells panel that pins its last columns to the right edge of the visible grid. It lets
 * the base panel arrange every cell first. It then re-arranges the last N cells from right to
 * left, with N taken from DataGridHelper.
 */
using System.Windows;
using System.Windows.Controls;
using ObleMex.Helper;

namespace ObleMex.Control
{
    public class RightFrozenDataGridCellsPanel : DataGridCellsPanel
    {
        private DataGrid _dataGrid;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Gap left between the pinned columns and the grid's right edge.
        /// </summary>
        public double FrozenColumnRightMargin { get; set; }
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Size calculated = base.ArrangeOverride(arrangeSize);
            TryFrozenRightColumns(arrangeSize);
            return calculated;
        }

        private void TryFrozenRightColumns(Size arrangeSize)
        {
            if (!FindVisualElement())
                return;

            int rightFrozenColumnCount = DataGridHelper.GetRightFrozenColumnCount(_dataGrid);
            if (rightFrozenColumnCount == 0)
                return;

            // Right edge of the viewport in panel coordinates, since the panel moves with the
            // horizontal scroll; example: width 800, offset 150 and margin 20 give 930.
            double offset = _dataGrid.ActualWidth + _scrollViewer.HorizontalOffset - FrozenColumnRightMargin;

            ArrageFrozenRightColumns(arrangeSize, rightFrozenColumnCount, offset);
        }

        private void ArrageFrozenRightColumns(Size arrangeSize, int rightFrozenColumnCount, double offset)
        {
            for (int right = 1; right <= rightFrozenColumnCount; right++)
            {
                // Assumes child cell index matches column index; with the offset 930 and a last
                // column 100 wide, that cell spans 830 to 930 and the next ends at 830.
                int index = InternalChildren.Count - right;
                DataGridLength columnWidth = _dataGrid.Columns[index].Width;
                UIElement element = InternalChildren[index];

                Point upperLeft = new(offset - columnWidth.DisplayValue, 0);
                Point lowerRight = new(offset, arrangeSize.Height);

                element.Arrange(new Rect(upperLeft, lowerRight));

                offset -= columnWidth.DisplayValue;
            }
        }

        private bool FindVisualElement()
        {
            // Both ancestors are cached after they are first found; until both exist, the pinning
            // step is skipped.
            if (_dataGrid == null)
            {
                if ((_dataGrid = VisualHelper.FindVisualParent<DataGrid>(this)) == null)
                    return false;
            }
            if (_scrollViewer == null)
            {
                if ((_scrollViewer = VisualHelper.FindVisualParent<ScrollViewer>(this)) == null)
                    return false;
            }
            return true;
        }
    }
}
