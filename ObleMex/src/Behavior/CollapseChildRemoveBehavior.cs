/*
 * Once the attached control has loaded, removes every item of an ItemsControl whose Visibility is
 * Collapsed; any other kind of control is left untouched. This runs again each time Loaded fires.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    /// <summary>
    /// Control 이 Visible 이 될 때 자식 중 Collapsed 상태의 Control 을 Remove
    /// </summary>
    public class CollapseChildRemoveBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object? sender, RoutedEventArgs? e)
        {
            if (AssociatedObject is ItemsControl { } itemsControl)
            {
                // The list is built first because removing from Items while enumerating it would
                // throw. Cast throws if any item is not a FrameworkElement.
                var list = itemsControl.Items.Cast<FrameworkElement>().Where(i => i.Visibility == Visibility.Collapsed).ToList();
                foreach (var i in list)
                {
                    // Removing through Items only works when the items were added directly, since
                    // Items is read-only while ItemsSource is set.
                    itemsControl.Items.Remove(i);
                }
            }
        }
    }
}
