// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// The attached Behaviors and Triggers collections. The first get creates the collection and
    /// attaches it to the element, so XAML only adds to it.
    /// </summary>
    public static class Interaction
    {
        // Registered under another name so XAML goes through the getters and never replaces the
        // collection.
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(AttachableCollection<Behavior>), typeof(Interaction),
                new PropertyMetadata(OnCollectionChanged));

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(AttachableCollection<TriggerBase>), typeof(Interaction),
                new PropertyMetadata(OnCollectionChanged));

        public static AttachableCollection<Behavior> GetBehaviors(DependencyObject obj)
        {
            var behaviors = (AttachableCollection<Behavior>)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new AttachableCollection<Behavior>();
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }

        public static AttachableCollection<TriggerBase> GetTriggers(DependencyObject obj)
        {
            var triggers = (AttachableCollection<TriggerBase>)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new AttachableCollection<TriggerBase>();
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }

        private static void OnCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as IAttachedObject)?.Detach();
            (e.NewValue as IAttachedObject)?.Attach(obj);
        }
    }
}
