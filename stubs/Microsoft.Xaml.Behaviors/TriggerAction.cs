// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// An action run by a trigger, attached to the same object as the trigger.
    /// </summary>
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        protected DependencyObject AssociatedObject => _associatedObject;

        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }

            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (_associatedObject == null)
            {
                return;
            }

            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal void CallInvoke(object parameter)
        {
            if (_associatedObject != null)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }
}
