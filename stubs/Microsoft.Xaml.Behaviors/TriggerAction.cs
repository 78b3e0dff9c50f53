// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// An action run by a trigger, attached to the same object as the trigger.
    /// </summary>
    public abstract class TriggerAction : AttachableBase
    {
        internal void CallInvoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);
    }
}
