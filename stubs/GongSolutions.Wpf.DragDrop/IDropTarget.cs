// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop), written for this project.

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// The handler of a drop target, set with <see cref="DragDrop.SetDropHandler"/>.
    /// </summary>
    public interface IDropTarget
    {
        /// <summary>
        /// Called at the start of every drag, for each drop target, before the mouse reaches it.
        /// </summary>
        void DropHint(IDropHintInfo dropHintInfo);

        void DragEnter(IDropInfo dropInfo);

        /// <summary>
        /// Called as the mouse moves over the target; sets Effects (and DropTargetAdorner) to allow
        /// the drop.
        /// </summary>
        void DragOver(IDropInfo dropInfo);

        void DragLeave(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    /// <summary>
    /// What the drop handler gets on DropHint.
    /// </summary>
    public interface IDropHintInfo
    {
        IDragInfo DragInfo { get; }
    }

    internal sealed class DropHintInfo : IDropHintInfo
    {
        public DropHintInfo(IDragInfo dragInfo)
        {
            DragInfo = dragInfo;
        }

        public IDragInfo DragInfo { get; }
    }
}
