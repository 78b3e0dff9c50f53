/*
 * When the attached selector's selection changes, queues work on its dispatcher that finds, by
 * reflection on the selector's runtime type, a public one-argument ScrollIntoView and calls it
 * with the first newly added item. Selector itself has no such method; ListBox and DataGrid do,
 * and on a type without one nothing happens.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class AsyncSelectedItemBehavior: Microsoft.Xaml.Behaviors.Behavior<Selector>
    {

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.SelectionChanged += this.AssociatedObject_SelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.SelectionChanged -= this.AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // BeginInvoke returns at once, so the scroll runs after the selection-change handling
            // has finished, not inside it.
            this.AssociatedObject.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var method = this.AssociatedObject.GetType().GetMethods().Where(m =>
                {
                    // The one-parameter filter passes over DataGrid's overload that also takes a
                    // column.
                    return m.Name == "ScrollIntoView" && m.GetParameters().Length == 1;
                }).Select(m =>
                {
                    return m;
                }).FirstOrDefault();

                if (method != null && e.AddedItems.Count > 0)
                {
                    method.Invoke(this.AssociatedObject, [e.AddedItems[0]]);
                }
            }));
        }
    }
}
