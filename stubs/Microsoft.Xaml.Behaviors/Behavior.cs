// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Adds behavior to the object it is attached to through <see cref="Interaction"/>.Behaviors.
    /// </summary>
    public abstract class Behavior : AttachableBase
    {
    }

    /// <summary>
    /// A behavior for objects of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
