/*
 * Lets the user Alt+click a DataGrid cell to outline in red every cell in the same column whose
 * text equals that cell's text. Mouse-down stores the keyword and column index, and
 * CheckCellMatching paints the matching cells and records them. Layout updates repaint the set
 * while a keyword is held. Releasing the button, leaving the grid or scrolling clears both the
 * outlines and the keyword, so the highlight lasts only while the button is held.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;
using ObleMex.Helper;

namespace ObleMex.Behavior
{
    public class KeywordHighlightBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// Null when no highlight is active; LayoutUpdated repaints only while it is set.
        /// </summary>
        private string _highlightKeyword;
        private int _columnIndex;
        /// <summary>
        /// Cells currently outlined, kept so their border thickness can be set back to 0.
        /// </summary>
        private List<DataGridCell> _highlightCellList = new List<DataGridCell>();        
        private ScrollChangedEventHandler _scrollEventHandler;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_PreviewMouseLeftButtonUp;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
            AssociatedObject.LayoutUpdated += AssociatedObject_LayoutUpdated;
            _scrollEventHandler = new ScrollChangedEventHandler(AssociatedObject_ScrollChanged);
            AssociatedObject.AddHandler(ScrollViewer.ScrollChangedEvent, _scrollEventHandler);            
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_PreviewMouseLeftButtonUp;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
            AssociatedObject.LayoutUpdated -= AssociatedObject_LayoutUpdated;
            AssociatedObject.RemoveHandler(ScrollViewer.ScrollChangedEvent, _scrollEventHandler);            
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only Alt+click starts a highlight; other clicks pass through and e is never marked
            // handled.
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (e.OriginalSource is FrameworkElement element)
                {
                    DataGridCell cell = VisualHelper.FindVisualParent<DataGridCell>(element);
                    if (cell is null)
                        return;

                    // Only cells whose content is a TextBlock take part.
                    TextBlock textBlock = cell.Content as TextBlock;
                    if (textBlock != null)
                    {
                        _highlightKeyword = textBlock.Text;
                        _columnIndex = AssociatedObject.Columns.IndexOf(cell.Column);

                        CheckCellMatching();                        
                    }
                }
            }
        }

        private void AssociatedObject_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClearHighlightCellList();            
        }

        private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            ClearHighlightCellList();            
        }

        /// <summary>
        /// Row containers can change between layouts, so matching is redone against the current
        /// containers. Cells outlined before that no longer match get their border reset, while
        /// cells still matching keep theirs.
        /// </summary>
        private void AssociatedObject_LayoutUpdated(object sender, System.EventArgs e)
        {
            if (_highlightKeyword != null)
            {
                var previousCellList = new List<DataGridCell>(_highlightCellList);
                _highlightCellList.Clear();
                CheckCellMatching();
                foreach (var cell in previousCellList)
                {
                    if (!_highlightCellList.Contains(cell))
                        cell?.SetValue(System.Windows.Controls.Control.BorderThicknessProperty, new Thickness(0));
                }
            }
        }

        private void AssociatedObject_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ClearHighlightCellList();
        }

        private void CheckCellMatching()
        {
            // A null or empty keyword matches nothing, so cells with empty text are never
            // outlined.
            if (string.IsNullOrEmpty(_highlightKeyword))
                return;

            // ContainerFromIndex gives null for rows with no generated container, such as
            // virtualized rows out of view, so only realized rows are checked.
            for (int i = 0; i < AssociatedObject.Items.Count; i++)
            {
                DataGridRow? row = (DataGridRow)AssociatedObject.ItemContainerGenerator.ContainerFromIndex(i);
                DataGridCell? cell = GetCell(row, _columnIndex);
                TextBlock textBlock = cell?.Content as TextBlock;
                                
                // Exact, case-sensitive text comparison.
                if (textBlock != null && _highlightKeyword == textBlock.Text)
                {                                        
                    cell.SetValue(System.Windows.Controls.Control.BorderBrushProperty, Brushes.Red);
                    cell.SetValue(System.Windows.Controls.Control.BorderThicknessProperty, new Thickness(1));                    
                    _highlightCellList.Add(cell);
                }                
            }            
        }        

        /// <summary>
        /// By default also drops the keyword; passing false removes only the outlines.
        /// </summary>
        private void ClearHighlightCellList(bool isKeywordInit = true)
        {
            if (isKeywordInit)
            {
                _highlightKeyword = null;
                _columnIndex = -1;
            }

            foreach (var cell in _highlightCellList)
            {
                cell?.SetValue(System.Windows.Controls.Control.BorderThicknessProperty, new Thickness(0));
            }

            _highlightCellList.Clear();
        }

        /// <summary>
        /// Finds the row's DataGridCellsPresenter in its visual tree and asks that presenter's
        /// generator for the cell at the column index; yields null when the row, presenter or cell
        /// is missing.
        /// </summary>
        private DataGridCell GetCell(DataGridRow? row, int column)
        {
            if (row == null)
                return null;            

            DataGridCellsPresenter? presenter = VisualHelper.GetVisualChild<DataGridCellsPresenter>(row);
            return presenter?.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
        }
    }
}
