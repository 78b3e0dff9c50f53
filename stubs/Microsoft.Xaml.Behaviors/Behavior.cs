// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Adds behavior to the object it is attached to through <see cref="Interaction"/>.Behaviors.
    /// Being an Animatable in that collection, it takes the element's DataContext for its bindings.
    /// </summary>
    public abstract class Behavior : Animatable, IAttachedObject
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

        /// <summary>
        /// Called after the behavior is attached; AssociatedObject is set.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>
        /// Called before the behavior is detached; AssociatedObject is still set.
        /// </summary>
        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>
    /// A behavior for objects of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
