/*
 * A drag-and-drop adorner that outlines the current drop target with a rounded rectangle. For a
 * DataGrid row, the outline starts one pixel in from the row's left edge and spans the row's
 * height. Any other target gets an outline of its own bounds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop;

namespace ObleMex.Control
{
    public class DataGridRowDragAdorner : DropTargetAdorner
    {
        public DataGridRowDragAdorner(UIElement adornedElement) : base(adornedElement, null)
        {
        }

        public DataGridRowDragAdorner(UIElement adornedElement, DropInfo dropInfo) : base(adornedElement, dropInfo)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            IDropInfo dropInfo = DropInfo;

            UIElement element = dropInfo.VisualTargetItem;

            if (element != null)
            {
                Rect renderRect = Rect.Empty;

                if (element is DataGridRow datagridRow)
                {
                    Rect rowBounds = VisualTreeHelper.GetDescendantBounds(datagridRow);
                    // Converts the row's origin into the adorned element's coordinates, then
                    // nudges it one pixel right.
                    Point topLeftCell = datagridRow.TranslatePoint(new(), AdornedElement);
                    topLeftCell.Offset(1, 0);

                    // Example: descendant bounds 500 wide and a shifted X of 21 give a width of
                    // 500 - 21 - 1 = 478.
                    renderRect = new(topLeftCell, new Size(rowBounds.Width - topLeftCell.X - 1, datagridRow.ActualHeight));
                }

                // Targets other than DataGrid rows leave the rect empty and fall back to the
                // element's own position and size.
                if (renderRect.IsEmpty)
                {
                    renderRect = new Rect(element.TranslatePoint(new Point(), AdornedElement), VisualTreeHelper.GetDescendantBounds(element).Size);
                }

                // Only an outline is drawn, with no fill, using the base adorner's Pen and a
                // corner radius of 2.
                drawingContext.DrawRoundedRectangle(null, Pen, renderRect, 2, 2);
            }
        }
    }
}
