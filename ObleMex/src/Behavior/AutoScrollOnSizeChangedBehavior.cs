/*
 * Keeps a ListBox scrolled to its end: every time the list box's size changes, the last entry in
 * Items is brought into view.
 */
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior;

public class AutoScrollOnSizeChangedBehavior: Microsoft.Xaml.Behaviors.Behavior<ListBox>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
    }

    private void AssociatedObject_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
        // An empty list has no last item, and Items[Count - 1] would be Items[-1] there.
        if (AssociatedObject.Items.Count > 0)
        {
            var target = AssociatedObject.Items[AssociatedObject.Items.Count - 1];
            AssociatedObject.ScrollIntoView(target);
        }
    }
}
