// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop), written for this project.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// What the drop handler gets on DragEnter, DragOver, DragLeave and Drop.
    /// </summary>
    public interface IDropInfo
    {
        /// <summary>
        /// The dragged data (<see cref="IDragInfo.Data"/>).
        /// </summary>
        object Data { get; }

        IDragInfo DragInfo { get; }

        /// <summary>
        /// The item under the mouse in the drop target, or null over empty space.
        /// </summary>
        object TargetItem { get; }

        /// <summary>
        /// The item container under the mouse (a DataGridRow for a DataGrid), or null.
        /// </summary>
        UIElement VisualTargetItem { get; }

        /// <summary>
        /// The effects the handler allows; None (the default) refuses the drop.
        /// </summary>
        DragDropEffects Effects { get; set; }

        /// <summary>
        /// A <see cref="GongSolutions.Wpf.DragDrop.DropTargetAdorner"/> subclass to show over the drop
        /// target while the drop is allowed; null shows none.
        /// </summary>
        Type DropTargetAdorner { get; set; }
    }

    public class DropInfo : IDropInfo
    {
        internal DropInfo(IDragInfo dragInfo, object targetItem, UIElement visualTargetItem)
        {
            DragInfo = dragInfo;
            TargetItem = targetItem;
            VisualTargetItem = visualTargetItem;
        }

        public object Data => DragInfo.Data;

        public IDragInfo DragInfo { get; }

        public object TargetItem { get; }

        public UIElement VisualTargetItem { get; }

        public DragDropEffects Effects { get; set; } = DragDropEffects.None;

        public Type DropTargetAdorner { get; set; }
    }
}
