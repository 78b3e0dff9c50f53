using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using Microsoft.Xaml.Behaviors;
using DragDrop = GongSolutions.Wpf.DragDrop.DragDrop;

namespace ObleMex.Behavior
{
    /// <summary>
    /// Bridges GongSolutions drag-and-drop onto a DataGrid. The attached DragDrop properties are
    /// pushed once in OnAttached and again from each change callback, so values set before or after
    /// attaching both reach the grid.
    /// </summary>
    public class DataGridDragDropBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// DataGrid 를 Drag Source 로 사용할지 여부
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.Register(nameof(IsDragSource), typeof(bool), typeof(DataGridDragDropBehavior),
                new PropertyMetadata(OnChangeIsDragSource));

        /// <summary>
        /// DataGrid 를 Drop Target 으로 사용할지 여부
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.Register(nameof(IsDropTarget), typeof(bool), typeof(DataGridDragDropBehavior),
                new PropertyMetadata(OnChangeIsDropTarget));

        /// <summary>
        /// Drag 중 표시할 컨트롤의 템플릿
        /// </summary>
        public static readonly DependencyProperty DragAdornerTemplateProperty =
            DependencyProperty.Register(nameof(DragAdornerTemplate), typeof(DataTemplate), typeof(DataGridDragDropBehavior),
                new PropertyMetadata(OnChangeDragAdornerTemplate));

        /// <summary>
        /// Drag Preview 시 최대로 표시할 컨테이너 수
        /// </summary>
        public static readonly DependencyProperty MaxDragItemsCountProperty =
            DependencyProperty.Register(nameof(MaxDragItemsCount), typeof(int), typeof(DataGridDragDropBehavior),
                new PropertyMetadata(10, OnChangeMaxDragItemsCount));

        /// <summary>
        /// Drag Preview 시 최대 컨테이너 갯수를 넘었을 때 표시할 컨트롤의 템플릿
        /// </summary>
        public static readonly DependencyProperty MaxDragItemsExceededTemplateProperty =
            DependencyProperty.Register(nameof(MaxDragItemsExceededTemplate), typeof(DataTemplate),
                typeof(DataGridDragDropBehavior), new PropertyMetadata());

        /// <summary>
        /// Drop Target 이 받을 Data 를 Convert
        /// </summary>
        /// <param name="dragData">Data</param>
        /// <param name="targetItem">Drop Target ItemsSource 의 객체</param>
        /// <returns>Convert 한 Data</returns>
        public static readonly DependencyProperty DropParameterConverterProperty =
            DependencyProperty.Register(nameof(DropParameterConverter), typeof(Func<object, object, object>),
                typeof(DataGridDragDropBehavior), new PropertyMetadata());

        /// <summary>
        /// Drag Preview 진행 시 Drop 가능 여부를 검사
        /// </summary>
        /// <param name="dragData">Data</param>
        /// <param name="targetItem">Drop Target ItemsSource 의 객체</param>
        public static readonly DependencyProperty DroppableCheckHandlerProperty =
            DependencyProperty.Register(nameof(DroppableCheckHandler), typeof(Func<object, object, bool>),
                typeof(DataGridDragDropBehavior), new PropertyMetadata());

        /// <summary>
        /// 드롭 시 호출할 Command
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register(nameof(DropCommand), typeof(ICommand), typeof(DataGridDragDropBehavior),
                new PropertyMetadata());

        /// <summary>
        /// DataGrid 를 Drag Source 로 사용할지 여부
        /// </summary>
        public bool IsDragSource
        {
            get => (bool)GetValue(IsDragSourceProperty);
            set => SetValue(IsDragSourceProperty, value);
        }

        /// <summary>
        /// DataGrid 를 Drop Target 으로 사용할지 여부
        /// </summary>
        public bool IsDropTarget
        {
            get => (bool)GetValue(IsDropTargetProperty);
            set => SetValue(IsDropTargetProperty, value);
        }

        /// <summary>
        /// Drag 중 표시할 컨트롤의 템플릿
        /// </summary>
        public DataTemplate? DragAdornerTemplate
        {
            get => (DataTemplate)GetValue(DragAdornerTemplateProperty);
            set => SetValue(DragAdornerTemplateProperty, value);
        }

        /// <summary>
        /// Drag Preview 시 최대로 표시할 컨테이너 수
        /// </summary>
        public int MaxDragItemsCount
        {
            get => (int)GetValue(MaxDragItemsCountProperty);
            set => SetValue(MaxDragItemsCountProperty, value);
        }

        /// <summary>
        /// Drag Preview 시 최대 컨테이너 갯수를 넘었을 때 표시할 컨트롤의 템플릿
        /// </summary>
        public DataTemplate? MaxDragItemsExceededTemplate
        {
            get => (DataTemplate)GetValue(MaxDragItemsExceededTemplateProperty);
            set => SetValue(MaxDragItemsExceededTemplateProperty, value);
        }

        /// <summary>
        /// Drop Target 이 받을 Data 를 Convert
        /// </summary>
        public Func<object, object, object>? DropParameterConverter
        {
            get => (Func<object, object, object>)GetValue(DropParameterConverterProperty);
            set => SetValue(DropParameterConverterProperty, value);
        }

        /// <summary>
        /// Drag Preview 진행 시 Drop 가능 여부를 검사
        /// </summary>
        public Func<object, object, bool>? DroppableCheckHandler
        {
            get => (Func<object, object, bool>)GetValue(DroppableCheckHandlerProperty);
            set => SetValue(DroppableCheckHandlerProperty, value);
        }

        /// <summary>
        /// 드롭 시 호출할 Command
        /// </summary>
        public ICommand? DropCommand
        {
            get => (ICommand)GetValue(DropCommandProperty);
            set => SetValue(DropCommandProperty, value);
        }

        /// <summary>
        /// Drop handler installed on the grid. It only answers DragOver and Drop; enter, leave and
        /// hint are left empty on purpose of the interface contract.
        /// </summary>
        private class DropTargetHandler : IDropTarget
        {
            private readonly DataGridDragDropBehavior _behavior;

            public DropTargetHandler(DataGridDragDropBehavior behavior)
            {
                _behavior = behavior;
            }

            /// <summary>
            /// Effects stay at the library default unless one of the branches below sets them, so a
            /// missing or false DroppableCheckHandler leaves the drop refused.
            /// </summary>
            public void DragOver(IDropInfo dropInfo)
            {
                // Reset first, so the "too many items" template from a previous DragOver does not
                // remain once the count falls back within the limit.
                DragDrop.SetEffectNoneAdornerTemplate(dropInfo.DragInfo.VisualSource, null);
                // Only a multi-item payload that is a collection is counted. With the default of
                // 10, dragging 11 rows shows MaxDragItemsExceededTemplate and blocks the drop.
                if (dropInfo.Data is ICollection dragDataList && dragDataList.Count > _behavior.MaxDragItemsCount)
                {
                    DragDrop.SetEffectNoneAdornerTemplate(dropInfo.DragInfo.VisualSource, _behavior.MaxDragItemsExceededTemplate);
                    dropInfo.Effects = DragDropEffects.None;
                    return;
                }

                // The check receives the dragged data and the item under the pointer, which may be
                // null over empty grid space.
                if (_behavior.DroppableCheckHandler?.Invoke(dropInfo.Data, dropInfo.TargetItem) == true)
                {
                    // A row can choose its own adorner by putting a Type in its Tag. Any other Tag
                    // value, or a type that is not a DropTargetAdorner subclass, clears the
                    // adorner.
                    var tag = (dropInfo.VisualTargetItem as FrameworkElement)?.Tag;
                    dropInfo.DropTargetAdorner = tag is Type { } targetAdorner && targetAdorner.IsSubclassOf(typeof(DropTargetAdorner)) ? targetAdorner : null;
                    dropInfo.Effects = DragDropEffects.Copy;
                }
            }

            public void Drop(IDropInfo dropInfo)
            {
                // Without a converter the parameter is null, so DropCommand is still asked to run,
                // but with null.
                var dropParam = _behavior.DropParameterConverter?.Invoke(dropInfo.Data, dropInfo.TargetItem);
                if (_behavior.DropCommand?.CanExecute(dropParam) == true)
                {
                    _behavior.DropCommand.Execute(dropParam);
                }
            }

            public void DragEnter(IDropInfo dropInfo)
            {
            }

            public void DragLeave(IDropInfo dropInfo)
            {
            }

            public void DropHint(IDropHintInfo dropHintInfo)
            {
            }
        }

        /// <summary>
        /// The change callbacks do nothing until the behavior is attached. OnAttached then applies
        /// the current values.
        /// </summary>
        private static void OnChangeIsDragSource(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DataGridDragDropBehavior { AssociatedObject: not null } behavior)
            {
                DragDrop.SetIsDragSource(behavior.AssociatedObject, (bool)e.NewValue);
            }
        }

        private static void OnChangeIsDropTarget(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DataGridDragDropBehavior { AssociatedObject: not null } behavior)
            {
                DragDrop.SetIsDropTarget(behavior.AssociatedObject, (bool)e.NewValue);
            }
        }

        private static void OnChangeDragAdornerTemplate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DataGridDragDropBehavior { AssociatedObject: not null } behavior)
            {
                DragDrop.SetDragAdornerTemplate(behavior.AssociatedObject, e.NewValue as DataTemplate);
            }
        }

        /// <summary>
        /// Changing the count also changes the library preview limit, keeping the preview and the
        /// DragOver rejection threshold in step.
        /// </summary>
        private static void OnChangeMaxDragItemsCount(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DataGridDragDropBehavior { AssociatedObject: not null } behavior)
            {
                DragDrop.SetDragPreviewMaxItemsCount(behavior.AssociatedObject, (int)e.NewValue);
            }
        }

        /// <summary>
        /// Order is not significant here. Every attached property is copied from this behavior's
        /// current values, and the handler holds this instance, so it reads the limits and
        /// delegates live.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            DragDrop.SetIsDragSource(AssociatedObject, IsDragSource);
            DragDrop.SetIsDropTarget(AssociatedObject, IsDropTarget);
            DragDrop.SetDropHandler(AssociatedObject, new DropTargetHandler(this));
            DragDrop.SetDragAdornerTemplate(AssociatedObject, DragAdornerTemplate);
            DragDrop.SetDragPreviewMaxItemsCount(AssociatedObject, MaxDragItemsCount);
        }
    }
}
