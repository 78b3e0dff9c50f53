// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop), written for this project.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// The drag in progress.
    /// </summary>
    public interface IDragInfo
    {
        /// <summary>
        /// The dragged data: the item under the mouse, or an IList&lt;object&gt; of the selected
        /// items when that item was one of several selected.
        /// </summary>
        object Data { get; }

        /// <summary>
        /// The drag source control.
        /// </summary>
        UIElement VisualSource { get; }
    }

    internal sealed class DragInfo : IDragInfo
    {
        public DragInfo(object data, UIElement visualSource, Point dragStartPosition)
        {
            Data = data;
            VisualSource = visualSource;
            DragStartPosition = dragStartPosition;
        }

        public object Data { get; }

        public UIElement VisualSource { get; }

        /// <summary>
        /// Mouse down position, relative to <see cref="VisualSource"/>.
        /// </summary>
        public Point DragStartPosition { get; }
    }
}
