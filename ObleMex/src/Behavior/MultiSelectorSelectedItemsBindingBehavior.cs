/*
 * Keeps a bindable IList and a MultiSelector's SelectedItems in step in both directions. Assigning
 * the SelectedItems dependency property runs OnSelectedItemsChanged, which detaches handlers from
 * the old list. For a non-null new list, it first copies selection one way, then subscribes to the
 * control's SelectionChanged and, if the list raises it, the list's CollectionChanged. Each
 * handler unsubscribes the opposite handler while it edits the other side, so a change is not
 * echoed back.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ObleMex.Core.Application.Util;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    /// <summary>
    /// MultiSelector selected items binding chackbox behavior(ItemsSource에 바인딩으로 CheckBox를 Check했을때, 바인딩 된 Collection에 item을 add해주는 기능)
    /// </summary>
    public class MultiSelectorSelectedItemsBindingBehavior : Behavior<MultiSelector>
    {
        /// <summary>
        /// 선택된 item 목록
        /// </summary>
        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// Registered without a default value, so the property starts as null and the callback
        /// first runs when a list is assigned or bound.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(MultiSelectorSelectedItemsBindingBehavior), new PropertyMetadata(OnSelectedItemsChanged));

        /// <summary>
        /// 선택된 item 속성이 변경되면, Handler를 연결해준다.
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is MultiSelectorSelectedItemsBindingBehavior behavior)
            {
                behavior.SetHandlers(e.OldValue as IList, e.NewValue as IList);
            }
        }

        /// <summary>
        /// Handler 설정
        /// </summary>
        private void SetHandlers(IList oldList, IList newList)
        {
            // Before the behavior is attached there is no control to wire, so assigning the
            // property does nothing here.
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.SelectionChanged -= MultiSelector_SelectionChanged;

            if (oldList is INotifyCollectionChanged oldNotifyCollection)
            {
                oldNotifyCollection.CollectionChanged -= NotifyCollection_CollectionChanged;
            }

            if (newList != null)
            {
                SynchronizeSelectedItems(newList, AssociatedObject);
                AssociatedObject.SelectionChanged += MultiSelector_SelectionChanged;

                if (newList is INotifyCollectionChanged newNotifyCollection)
                {
                    newNotifyCollection.CollectionChanged += NotifyCollection_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// 선택된 Item 목록 동기화
        /// </summary>
        private void SynchronizeSelectedItems(IList list, MultiSelector selector)
        {
            if (list == null || selector == null)
            {
                return;
            }

            // A non-empty bound list wins and replaces the control's selection; an empty one is
            // filled from it. For example, if the list is empty and the control has A and B
            // selected, the list becomes A, B.
            if (list.Count > 0)
            {
                selector.SelectedItems.Clear();
                list.ForEach(item => selector.SelectedItems.Add(item));
            }
            else
            {
                // These adds happen before the list's CollectionChanged is subscribed, so they are
                // not mirrored back into the control.
                selector.SelectedItems.ForEach(item => list.Add(item));
            }
        }

        /// <summary>
        /// ListSelector의 SelectionChanged Handler(선택된 item(CheckBox Check된 item) 바인딩 된 목록에 추가, 제거)
        /// </summary>
        private void MultiSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles as a routed event, so selectors nested inside the items
            // also raise it; only the attached control's own changes are copied.
            if (e.OriginalSource != AssociatedObject)
            {
                return;
            }

            // Unhooked so the edits below do not re-enter NotifyCollection_CollectionChanged and
            // change the control's selection mid-event.
            var selectedItems = SelectedItems as INotifyCollectionChanged;
            if (selectedItems != null)
            {
                selectedItems.CollectionChanged -= NotifyCollection_CollectionChanged;
            }

            // Removals run before additions, so an item listed in both ends up present.
            e.RemovedItems.ForEach(item => SelectedItems.Remove(item));
            e.AddedItems.ForEach(item => SelectedItems.Add(item));

            if (selectedItems != null)
            {
                selectedItems.CollectionChanged += NotifyCollection_CollectionChanged;
            }
        }

        /// <summary>
        /// 바인딩 된 목록의 CollectionChanged Handler(선택된 item(CheckBox Check된 item) 추가, 제거된 item에 따라 ListBox에 체크 적용)
        /// </summary>
        private void NotifyCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unhooked so edits to the control's selection do not write back into the list that is
            // raising this event.
            AssociatedObject.SelectionChanged -= MultiSelector_SelectionChanged;

            // Reset events carry no item lists, so the control's selection is simply cleared.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                AssociatedObject.SelectedItems.Clear();
            }
            else
            {
                // A Replace supplies both lists, so the old item is deselected and the new one
                // selected; on a Move the same item is removed and re-added.
                e.OldItems?.ForEach(item => AssociatedObject.SelectedItems.Remove(item));
                e.NewItems?.ForEach(item => AssociatedObject.SelectedItems.Add(item));
            }

            AssociatedObject.SelectionChanged += MultiSelector_SelectionChanged;
        }
    }
}
