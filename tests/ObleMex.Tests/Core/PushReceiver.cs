using System.Reflection;
using ObleMex.Core.Infrastructure;
using ObleMex.Core.Infrastructure.Service.Interface;
using PubnubApi;

namespace ObleMex.Tests.Core
{
    /// <summary>
    /// Hands a message to the program's push listener as the PubNub client would on receipt
    /// (the push service itself is not reachable here).
    /// </summary>
    internal static class PushReceiver
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static void Deliver(INotificationService service, string json)
        {
            var connector = (PubnubConnector)service.GetType().GetField("_pubnubConnector", Private).GetValue(service);
            var pubnub = (Pubnub)typeof(PubnubConnector).GetField("_pubnub", Private).GetValue(connector);
            typeof(PubnubConnector).GetMethod("OnMessageCallback", Private)
                .Invoke(connector, new object[] { pubnub, new PNMessageResult<object> { Message = json } });
        }
    }
}
