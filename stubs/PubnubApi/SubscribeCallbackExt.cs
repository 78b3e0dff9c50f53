// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; it connects to no server.
using System;

namespace PubnubApi
{
    public enum PNOperationType
    {
        PNSubscribeOperation,
        PNUnsubscribeOperation
    }

    public enum PNStatusCategory
    {
        PNConnectedCategory,
        PNReconnectedCategory,
        PNDisconnectedCategory,
        PNUnexpectedDisconnectCategory
    }

    public class PNStatus
    {
        public PNOperationType Operation { get; set; }
        public PNStatusCategory Category { get; set; }
    }

    public class PNMessageResult<T>
    {
        public T Message { get; set; }
    }

    public class PNPresenceEventResult
    {
    }

    /// <summary>
    /// A listener built from callbacks; any of them may be null. Only the status callback is ever
    /// called here: no message or presence event arrives, as no server sends any.
    /// </summary>
    public class SubscribeCallbackExt
    {
        private readonly Action<Pubnub, PNStatus> _statusCallback;

        public SubscribeCallbackExt(Action<Pubnub, PNMessageResult<object>> messageCallback,
                                    Action<Pubnub, PNPresenceEventResult> presenceCallback,
                                    Action<Pubnub, PNStatus> statusCallback)
        {
            _statusCallback = statusCallback;
        }

        internal void Status(Pubnub pubnub, PNStatus status) => _statusCallback?.Invoke(pubnub, status);
    }
}
