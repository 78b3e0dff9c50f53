/*
 * Brings a window to the front while something is dragged over or dropped on it. Both preview
 * drag-over and preview drop call Activate and leave the drag arguments untouched, so the drop
 * still reaches the window's content.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class WindowDropActivateBehavior : Behavior<Window>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewDrop += AssociatedObject_PreviewDragOverNDrop;
            AssociatedObject.PreviewDragOver += AssociatedObject_PreviewDragOverNDrop;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewDrop -= AssociatedObject_PreviewDragOverNDrop;
            AssociatedObject.PreviewDragOver -= AssociatedObject_PreviewDragOverNDrop;
        }

        private void AssociatedObject_PreviewDragOverNDrop(object sender, DragEventArgs e)
        {
            AssociatedObject.Activate();
        }
    }
}
