/*
 * Watches scrolling inside a framework element and reports it to bound commands. Each
 * ScrollChanged event bubbling up from a ScrollViewer in the element updates ScrollVerticalOffset
 * and is forwarded to the ScrollChanged command. It also runs Command when the view reaches the
 * bottom of content that can scroll. The handler delegate is kept in a field so the same instance
 * can be removed on detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using CommunityToolkit.Mvvm.Input;

namespace ObleMex.Behavior
{
    public class InfiniteScrollBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InfiniteScrollBehavior));

        public static readonly DependencyProperty ScrollChangedCommandProperty =
            DependencyProperty.Register("ScrollChanged", typeof(RelayCommand<ScrollChangedEventArgs>), typeof(InfiniteScrollBehavior));

        public static readonly DependencyProperty ScrollVerticalOffsetProperty =
            DependencyProperty.Register("ScrollVerticalOffset", typeof(double), typeof(InfiniteScrollBehavior));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public RelayCommand<ScrollChangedEventArgs> ScrollChanged
        {
            get => (RelayCommand<ScrollChangedEventArgs>)GetValue(ScrollChangedCommandProperty);
            set => SetValue(ScrollChangedCommandProperty, value);
        }

        public double ScrollVerticalOffset
        {
            get => (double)GetValue(ScrollVerticalOffsetProperty);
            set => SetValue(ScrollVerticalOffsetProperty, value);
        }

        private ScrollChangedEventHandler _handler;

        protected override void OnAttached()
        {
            base.OnAttached();
            
            _handler = new ScrollChangedEventHandler(AssociatedObject_ScrollChanged);
            AssociatedObject.AddHandler(ScrollViewer.ScrollChangedEvent, _handler);            
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.RemoveHandler(ScrollViewer.ScrollChangedEvent, _handler);            
        }

        private void AssociatedObject_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scroll = e.OriginalSource as ScrollViewer;

            // Pushes the latest offset out to whatever binds ScrollVerticalOffset, before either
            // command runs.
            ScrollVerticalOffset = e.VerticalOffset;

            ScrollChanged?.Execute(e);

            // Runs when the offset plus the change reaches ScrollableHeight; a height of 0 means
            // the content fits, so nothing is requested. Example: height 500, offset 490, change
            // 10 gives 500 <= 500, so Command runs. It can run again on each later event that
            // still meets this test.
            if (Command != null && 
                0 < scroll.ScrollableHeight && 
                scroll.ScrollableHeight <= e.VerticalOffset + e.VerticalChange)
            {
                Command.Execute(null);
            }
        }
    }
}
