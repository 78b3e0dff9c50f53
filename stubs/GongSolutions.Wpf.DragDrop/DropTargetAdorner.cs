// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop), written for this project.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Base of the adorners shown over a drop target while a drop is allowed. Subclasses draw in
    /// OnRender from <see cref="DropInfo"/>; they need a (UIElement, DropInfo) constructor.
    /// </summary>
    public abstract class DropTargetAdorner : Adorner
    {
        protected DropTargetAdorner(UIElement adornedElement, IDropInfo dropInfo) : base(adornedElement)
        {
            DropInfo = dropInfo;
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The latest DragOver information; replaced (and the adorner redrawn) on every DragOver.
        /// </summary>
        public IDropInfo DropInfo { get; internal set; }

        public Pen Pen { get; set; } = new(Brushes.Gray, 2);
    }
}
