/*
 * Runs Command with the Selector's SelectedItem when the user double-clicks on that item. The
 * handler compares the DataContext of the clicked element with SelectedItem and asks CanExecute
 * before calling Execute. Double-clicks on elements bound to other data therefore run nothing.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior
{
    public class SelectorItemDoubleClickBehavior : Behavior<Selector>
    {
        /// <summary>
        /// 더블 클릭시 호출할 command
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(SelectorItemDoubleClickBehavior));

        /// <summary>
        /// 더블 클릭 이벤트 핸들러에서 MouseButtonEventArgs.Handled 를 해줄 지 여부
        /// </summary>
        public static readonly DependencyProperty EventHandledProperty =
            DependencyProperty.Register("EventHandled", typeof(bool), typeof(SelectorItemDoubleClickBehavior));

        /// <summary>
        /// 더블 클릭시 호출할 command
        /// </summary>
        public ICommand? Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// 더블 클릭 이벤트 핸들러에서 MouseButtonEventArgs.Handled 를 해줄 지 여부
        /// </summary>
        public bool EventHandled
        {
            get => (bool)GetValue(EventHandledProperty);
            set => SetValue(EventHandledProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseDoubleClick += AssociatedObject_MouseDoubleClick;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseDoubleClick -= AssociatedObject_MouseDoubleClick;
        }

        private void AssociatedObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Handled is set before any check, so when EventHandled is true even a double-click
            // that runs nothing is marked handled.
            e.Handled = EventHandled;
            // With nothing selected there is nothing to pass, so the command is skipped.
            if (AssociatedObject.SelectedItem == null)
            {
                return;
            }
            // This is a reference comparison on object. Example: double-clicking a TextBlock
            // inside the selected item's template gives that item as DataContext and matches.
            // Chrome that inherits the Selector's own DataContext does not match.
            if ((e.OriginalSource as FrameworkElement)?.DataContext == AssociatedObject.SelectedItem 
                && Command?.CanExecute(AssociatedObject.SelectedItem) == true)
            {
                // The null-forgiving operator holds because CanExecute returning true already
                // proved Command is not null.
                Command!.Execute(AssociatedObject.SelectedItem);
            }
        }
    }
}
