/*
 * Attached to a MarkdownViewer, it scrolls the viewer's document into view each time the bindable
 * SelectedIndex changes to a value of zero or more.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using ObleMex.Control;

namespace ObleMex.Behavior
{
    public class AnnouncementScrollBehavior : Behavior<MarkdownViewer>
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(AnnouncementScrollBehavior),
            new PropertyMetadata(-1, ChangedSelectedIndexProperty));

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private static void ChangedSelectedIndexProperty(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The default of -1 and other negatives are skipped, and assigning an unchanged index
            // raises no callback, so it does not scroll again.
            if ((int)e.NewValue > -1)
            {
                var self = obj as AnnouncementScrollBehavior;

                self.AssociatedObject?.Document?.BringIntoView();
            }
        }
    }
}
