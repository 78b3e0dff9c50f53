using Newtonsoft.Json;

using ObleMex.Core.Infrastructure.Enums;

namespace ObleMex.Core.Infrastructure.Model
{
    /// <summary>
    /// Envelope of every push message. Message keeps the event's own payload as parsed JSON;
    /// its ToString gives the JSON text again for the payload type of the EventType.
    /// </summary>
    public class PubnubMessageResult
    {
        [JsonProperty("eventType")]
        public NotificationEvent EventType { get; set; }

        [JsonProperty("transactionId")]
        public string TransactionId { get; set; }

        [JsonProperty("displayMessage")]
        public string DisplayMessage { get; set; }

        [JsonProperty("message")]
        public object Message { get; set; }
    }
}
