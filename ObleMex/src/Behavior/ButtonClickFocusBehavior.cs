/*
 * Moves keyboard focus to a bindable Target element whenever the attached button is clicked.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior;

public class ButtonClickFocusBehavior: Microsoft.Xaml.Behaviors.Behavior<ButtonBase>
{
    public static readonly DependencyProperty TargetProperty =
        DependencyProperty.Register("Target", typeof(UIElement), typeof(ButtonClickFocusBehavior));

    public UIElement Target
    {
        get => (UIElement)GetValue(TargetProperty);
        set { SetValue(TargetProperty, value); }
    }

    #region Overrides of Behavior

    protected override void OnAttached()
    {
        base.OnAttached();
        // In the designer no Click handler is added, so clicks there never move focus.
        if (DesignerProperties.GetIsInDesignMode(this)) return;

        AssociatedObject.Click += AssociatedObject_Click;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.Click -= AssociatedObject_Click;
    }

    #endregion
    private void AssociatedObject_Click(object sender, RoutedEventArgs e)
    {
        // With no Target set, a click leaves focus where it was.
        Target?.Focus();
    }
}
