// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Runs its <see cref="Actions"/> when the trigger fires; lives in Interaction.Triggers.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        // Held in a dependency property so the actions take the trigger's DataContext.
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(Actions), typeof(AttachableCollection<TriggerAction>), typeof(TriggerBase),
                new PropertyMetadata());

        private DependencyObject _associatedObject;

        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, new AttachableCollection<TriggerAction>());
        }

        public AttachableCollection<TriggerAction> Actions => (AttachableCollection<TriggerAction>)GetValue(ActionsPropertyKey.DependencyProperty);

        protected DependencyObject AssociatedObject => _associatedObject;

        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }

            _associatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            if (_associatedObject == null)
            {
                return;
            }

            OnDetaching();
            Actions.Detach();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Invokes every action in order with <paramref name="parameter"/> (the event args for an
        /// EventTrigger).
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }
}
