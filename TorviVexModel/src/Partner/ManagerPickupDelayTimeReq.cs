/*
 * Sends a pickup delay in minutes as an int?, together with a free-text reason string.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerPickupDelayTimeReq
    {
        [JsonProperty("pickupDelayAtInMinutes")]
        public int? PickupDelayAtInMinutes { get; set; }

        [JsonProperty("pickupDelayReason")] public string PickupDelayReason { get; set; }
    }
}
