// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; it connects to no server. Subscribing records the channels and reports to the
// registered listeners, on the calling thread, that the client is not connected
// (PNUnexpectedDisconnectCategory), as no push server answers; unsubscribing drops the channels and
// reports PNDisconnectedCategory. No message ever arrives.
using System.Collections.Generic;
using System.Linq;

namespace PubnubApi
{
    public class Pubnub
    {
        private readonly List<SubscribeCallbackExt> _listeners = new List<SubscribeCallbackExt>();
        private readonly HashSet<string> _channels = new HashSet<string>();

        public IJsonPluggableLibrary JsonPluggableLibrary { get; } = new NewtonsoftJsonDotNet();

        public Pubnub(PNConfiguration config)
        {
        }

        public void AddListener(SubscribeCallbackExt listener)
        {
            if (listener != null && !_listeners.Contains(listener))
                _listeners.Add(listener);
        }

        public void RemoveListener(SubscribeCallbackExt listener)
        {
            _listeners.Remove(listener);
        }

        /// <summary>
        /// Drops every channel and listener; nothing is reported to the listeners.
        /// </summary>
        public void Destroy()
        {
            _channels.Clear();
            _listeners.Clear();
        }

        public SubscribeOperation<T> Subscribe<T>() => new SubscribeOperation<T>(this);

        public UnsubscribeOperation<T> Unsubscribe<T>() => new UnsubscribeOperation<T>(this);

        internal void AddChannels(string[] channels)
        {
            _channels.UnionWith(channels ?? new string[0]);
            NotifyStatus(PNOperationType.PNSubscribeOperation, PNStatusCategory.PNUnexpectedDisconnectCategory);
        }

        internal void RemoveChannels(string[] channels)
        {
            _channels.ExceptWith(channels ?? new string[0]);
            NotifyStatus(PNOperationType.PNUnsubscribeOperation, PNStatusCategory.PNDisconnectedCategory);
        }

        private void NotifyStatus(PNOperationType operation, PNStatusCategory category)
        {
            var status = new PNStatus { Operation = operation, Category = category };
            foreach (var listener in _listeners.ToList())
                listener.Status(this, status);
        }
    }

    public class SubscribeOperation<T>
    {
        private readonly Pubnub _pubnub;
        private string[] _channels;

        internal SubscribeOperation(Pubnub pubnub)
        {
            _pubnub = pubnub;
        }

        public SubscribeOperation<T> Channels(string[] channels)
        {
            _channels = channels;
            return this;
        }

        public void Execute() => _pubnub.AddChannels(_channels);
    }

    public class UnsubscribeOperation<T>
    {
        private readonly Pubnub _pubnub;
        private string[] _channels;

        internal UnsubscribeOperation(Pubnub pubnub)
        {
            _pubnub = pubnub;
        }

        public UnsubscribeOperation<T> Channels(string[] channels)
        {
            _channels = channels;
            return this;
        }

        public void Execute() => _pubnub.RemoveChannels(_channels);
    }
}
