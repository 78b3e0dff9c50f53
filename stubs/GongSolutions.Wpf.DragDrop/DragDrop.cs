// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Attached properties that make an ItemsControl a drag source and/or a drop target, and the
    /// drag and drop behind them. Pressing an item and moving past the system drag distance drags
    /// the item (or the selected items, as an IList&lt;object&gt;, when it was one of several
    /// selected); a drop target's DropHandler decides on DragOver and receives the Drop. The drag
    /// preview's properties (DragAdornerTemplate, DragPreviewMaxItemsCount,
    /// EffectNoneAdornerTemplate) only hold what DataGridDragDropBehavior sets: no view gives it a
    /// template, and no preview is drawn.
    /// </summary>
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop),
                new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop),
                new PropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static readonly DependencyProperty DragAdornerTemplateProperty =
            DependencyProperty.RegisterAttached("DragAdornerTemplate", typeof(DataTemplate), typeof(DragDrop));

        public static readonly DependencyProperty DragPreviewMaxItemsCountProperty =
            DependencyProperty.RegisterAttached("DragPreviewMaxItemsCount", typeof(int), typeof(DragDrop),
                new PropertyMetadata(10));

        public static readonly DependencyProperty EffectNoneAdornerTemplateProperty =
            DependencyProperty.RegisterAttached("EffectNoneAdornerTemplate", typeof(DataTemplate), typeof(DragDrop));

        private static readonly List<WeakReference<UIElement>> DropTargets = new();

        /// <summary>
        /// Set on mouse down over an item, until the drag starts or the button is released.
        /// </summary>
        private static DragInfo _pendingDrag;

        /// <summary>
        /// The drag in progress (while DoDragDrop runs).
        /// </summary>
        private static DragInfo _dragInfo;

        private static UIElement _dropTarget;
        private static DropTargetAdorner _dropTargetAdorner;

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        public static DataTemplate GetDragAdornerTemplate(UIElement target) => (DataTemplate)target.GetValue(DragAdornerTemplateProperty);

        public static void SetDragAdornerTemplate(UIElement target, DataTemplate value) => target.SetValue(DragAdornerTemplateProperty, value);

        public static int GetDragPreviewMaxItemsCount(UIElement target) => (int)target.GetValue(DragPreviewMaxItemsCountProperty);

        public static void SetDragPreviewMaxItemsCount(UIElement target, int value) => target.SetValue(DragPreviewMaxItemsCountProperty, value);

        public static DataTemplate GetEffectNoneAdornerTemplate(UIElement target) => (DataTemplate)target.GetValue(EffectNoneAdornerTemplateProperty);

        public static void SetEffectNoneAdornerTemplate(UIElement target, DataTemplate value) => target.SetValue(EffectNoneAdornerTemplateProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not UIElement element)
            {
                return;
            }

            element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= DragSource_PreviewMouseMove;

            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not UIElement element)
            {
                return;
            }

            element.PreviewDragEnter -= DropTarget_PreviewDragOver;
            element.PreviewDragOver -= DropTarget_PreviewDragOver;
            element.PreviewDragLeave -= DropTarget_PreviewDragLeave;
            element.PreviewDrop -= DropTarget_PreviewDrop;
            DropTargets.RemoveAll(x => !x.TryGetTarget(out var target) || target == element);

            if ((bool)e.NewValue)
            {
                element.AllowDrop = true;
                element.PreviewDragEnter += DropTarget_PreviewDragOver;
                element.PreviewDragOver += DropTarget_PreviewDragOver;
                element.PreviewDragLeave += DropTarget_PreviewDragLeave;
                element.PreviewDrop += DropTarget_PreviewDrop;
                DropTargets.Add(new WeakReference<UIElement>(element));
            }
        }

        #region Drag source

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pendingDrag = null;

            // Presses on buttons (check boxes too) and text boxes inside an item keep their own use.
            if (sender is not ItemsControl itemsControl || e.OriginalSource is not DependencyObject source
                || IsInInputControl(source, itemsControl)
                || ItemsControl.ContainerFromElement(itemsControl, source) is not { } container)
            {
                // Unlike gong-wpf-dragdrop, this stub also skips only presses on buttons and text
                // boxes. The library also ignores double clicks and presses on scroll bars and
                // other range controls.
                return;
            }

            var item = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            if (item == DependencyProperty.UnsetValue)
            {
                return;
            }

            // Read before the control handles the press, which may narrow the selection to this item.
            var selectedItems = GetSelectedItems(itemsControl);
            var data = selectedItems is { Count: > 1 } && selectedItems.Contains(item)
                ? selectedItems.Cast<object>().ToList()
                : item;

            _pendingDrag = new DragInfo(data, itemsControl, e.GetPosition(itemsControl));
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var pendingDrag = _pendingDrag;
            if (pendingDrag == null || pendingDrag.VisualSource != sender)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _pendingDrag = null;
                return;
            }

            var position = e.GetPosition(pendingDrag.VisualSource);
            if (Math.Abs(position.X - pendingDrag.DragStartPosition.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - pendingDrag.DragStartPosition.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            _pendingDrag = null;
            DoDragDrop(pendingDrag);
            e.Handled = true;
        }

        private static void DoDragDrop(DragInfo dragInfo)
        {
            var source = dragInfo.VisualSource;

            // The press may have narrowed the selection; select the dragged items again.
            if (dragInfo.Data is List<object> draggedItems && GetSelectedItems(source) is { } selectedItems)
            {
                foreach (var item in draggedItems.Where(x => !selectedItems.Contains(x)))
                {
                    selectedItems.Add(item);
                }
            }

            _dragInfo = dragInfo;

            DropTargets.RemoveAll(x => !x.TryGetTarget(out _));
            foreach (var reference in DropTargets.ToList())
            {
                if (reference.TryGetTarget(out var target))
                {
                    GetDropHandler(target)?.DropHint(new DropHintInfo(dragInfo));
                }
            }

            try
            {
                System.Windows.DragDrop.DoDragDrop(source, new DataObject(DataFormat, dragInfo.Data), DragDropEffects.Copy | DragDropEffects.Move);
            }
            finally
            {
                _dragInfo = null;
                _dropTarget = null;
                RemoveDropTargetAdorner();
            }
        }

        #endregion

        #region Drop target

        /// <summary>
        /// Handles DragEnter and DragOver: the handler's DragEnter once when the mouse comes over the
        /// target, then its DragOver, whose Effects and DropTargetAdorner are applied.
        /// </summary>
        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            // Only drags started here are taken.
            if (_dragInfo == null || GetDropHandler(target) is not { } dropHandler)
            {
                // gong-wpf-dragdrop hands drags from other sources, such as other applications, to
                // the drop handler, with the dropped data object as the data. This stub gives them
                // no effect and never calls the handler.
                return;
            }

            var dropInfo = CreateDropInfo(target, e);
            if (_dropTarget != target)
            {
                _dropTarget = target;
                dropHandler.DragEnter(dropInfo);
            }

            dropHandler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            UpdateDropTargetAdorner(target, dropInfo);
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            e.Handled = true;

            // Leave also comes when the mouse passes from one element to another inside the
            // target; only leaving its bounds counts.
            if (_dragInfo == null || target != _dropTarget || new Rect(target.RenderSize).Contains(e.GetPosition(target)))
            {
                return;
            }

            _dropTarget = null;
            RemoveDropTargetAdorner();
            GetDropHandler(target)?.DragLeave(CreateDropInfo(target, e));
        }

        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            e.Handled = true;

            if (_dragInfo == null)
            {
                return;
            }

            _dropTarget = null;
            RemoveDropTargetAdorner();
            GetDropHandler(target)?.Drop(CreateDropInfo(target, e));
        }

        /// <summary>
        /// Fills the drop info from the item container under the mouse, if any.
        /// </summary>
        private static DropInfo CreateDropInfo(UIElement target, DragEventArgs e)
        {
            if (target is ItemsControl itemsControl && e.OriginalSource is DependencyObject source
                && ItemsControl.ContainerFromElement(itemsControl, source) is UIElement container)
            {
                var item = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
                if (item != DependencyProperty.UnsetValue)
                {
                    return new DropInfo(_dragInfo, item, container);
                }
            }

            return new DropInfo(_dragInfo, null, null);
        }

        /// <summary>
        /// Shows the adorner of the type the handler chose while the drop is allowed, creating it
        /// again when the type or the target changes, and redraws it with the new drop info.
        /// </summary>
        private static void UpdateDropTargetAdorner(UIElement target, DropInfo dropInfo)
        {
            var adornerType = dropInfo.Effects == DragDropEffects.None ? null : dropInfo.DropTargetAdorner;
            if (_dropTargetAdorner != null && (_dropTargetAdorner.GetType() != adornerType || _dropTargetAdorner.AdornedElement != target))
            {
                RemoveDropTargetAdorner();
            }

            if (adornerType == null)
            {
                return;
            }

            if (_dropTargetAdorner == null)
            {
                if (AdornerLayer.GetAdornerLayer(target) is { } adornerLayer)
                {
                    _dropTargetAdorner = (DropTargetAdorner)Activator.CreateInstance(adornerType, target, dropInfo);
                    adornerLayer.Add(_dropTargetAdorner);
                }
            }
            else
            {
                _dropTargetAdorner.DropInfo = dropInfo;
                _dropTargetAdorner.InvalidateVisual();
            }
        }

        private static void RemoveDropTargetAdorner()
        {
            if (_dropTargetAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(_dropTargetAdorner.AdornedElement)?.Remove(_dropTargetAdorner);
                _dropTargetAdorner = null;
            }
        }

        #endregion

        private static IList GetSelectedItems(UIElement element) => element switch
        {
            MultiSelector multiSelector => multiSelector.SelectedItems,
            ListBox listBox => listBox.SelectedItems,
            _ => null,
        };

        private static bool IsInInputControl(DependencyObject element, DependencyObject root)
        {
            for (; element != null && element != root; element = element is Visual or Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element))
            {
                if (element is ButtonBase or TextBoxBase)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
