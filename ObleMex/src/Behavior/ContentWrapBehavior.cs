/*
 * Moves a ContentControl's content element out to TargetPanel when the control becomes narrower
 * than that element, and back into the control once the control is wider again. The element is
 * captured once on Loaded, and size changes of both the control and the element run the same check
 * in RearrangeContent.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior;

/// <summary>
///     <para>
///         <see cref="ContentControl" /> 의 컨텐츠가 컨트롤보다 길어질 때<br />
///         특정 패널의 줄바꿈 위치로 컨텐츠의 위치를 변경합니다.
///     </para>
///     <para>
///         컨텐츠는 복제가 아닌 이동이므로 동일한 컨텐츠가 둘 이상의 컨테이너에 존재할 수 없습니다.
///     </para>
/// </summary>
public class ContentWrapBehavior: Microsoft.Xaml.Behaviors.Behavior<ContentControl>
{
    /// <summary>
    /// Holds the element across moves; while it sits in TargetPanel the control's Content is null,
    /// so this reference is what lets it be put back.
    /// </summary>
    private FrameworkElement ContentElement { get; set; }

    public static readonly DependencyProperty TargetPanelProperty =
        DependencyProperty.Register("TargetPanel", typeof(Panel), typeof(ContentWrapBehavior));

    public Panel TargetPanel
    {
        get => (Panel)GetValue(TargetPanelProperty);
        set => SetValue(TargetPanelProperty, value);
    }

    protected override void OnAttached()
    {
        AssociatedObject.Loaded += AssociatedObject_Loaded;
        AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.Loaded -= AssociatedObject_Loaded;
        AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;

        if (ContentElement != null)
        {
            ContentElement.SizeChanged -= ContentElement_SizeChanged;
        }
    }

    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
        // Content that is not a FrameworkElement, such as plain text, leaves this null, and
        // RearrangeContent then does nothing.
        ContentElement = AssociatedObject.Content as FrameworkElement;

        if (ContentElement != null)
        {
            ContentElement.SizeChanged += ContentElement_SizeChanged;
        }
    }

    private void ContentElement_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        RearrangeContent();
    }

    private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        RearrangeContent();
    }

    private void RearrangeContent()
    {
        if (TargetPanel == null || ContentElement == null)
        {
            return;
        }

        if (ContentElement.Parent == AssociatedObject &&
            AssociatedObject.ActualWidth < ContentElement.ActualWidth)
        {
            // Content is cleared before the add because a WPF element can have only one logical
            // parent; adding it while it is still in the control throws.
            AssociatedObject.Content = null;
            TargetPanel.Children.Add(ContentElement);
            return;
        }

        // A null Content marks the element as moved out. Example: a control 200 wide with a
        // 250-wide element sends it to the panel; once the control reaches 300 it comes back.
        if (AssociatedObject.Content == null && 
            ContentElement.ActualWidth < AssociatedObject.ActualWidth)
        {
            TargetPanel.Children.Remove(ContentElement);
            AssociatedObject.Content = ContentElement;
        }
    }
}
