// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System;
using System.Reflection;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Fires when the attached object raises the CLR event named by <see cref="EventName"/>
    /// (Loaded unless set), passing the event args to the actions.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register(nameof(EventName), typeof(string), typeof(EventTrigger),
                new PropertyMetadata("Loaded", OnEventNameChanged));

        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvent();
        }

        protected override void OnDetaching()
        {
            UnregisterEvent();
            base.OnDetaching();
        }

        private static void OnEventNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)sender;
            if (trigger.AssociatedObject != null)
            {
                trigger.UnregisterEvent();
                trigger.RegisterEvent();
            }
        }

        private void RegisterEvent()
        {
            if (string.IsNullOrEmpty(EventName))
            {
                return;
            }

            // In this stub, only the associated object's own event is hooked. The library's
            // EventTrigger can also listen on another element through SourceObject or SourceName.
            var eventInfo = AssociatedObject.GetType().GetEvent(EventName)
                            ?? throw new ArgumentException($"'{AssociatedObject.GetType().Name}' has no event named '{EventName}'.");

            // Any (object, XxxEventArgs) handler type binds to OnEvent(object, EventArgs).
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod);
            _eventInfo = eventInfo;
            _eventInfo.AddEventHandler(AssociatedObject, _handler);
        }

        private void UnregisterEvent()
        {
            _eventInfo?.RemoveEventHandler(AssociatedObject, _handler);
            _eventInfo = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
