/*
 * Holds one address in three string forms, each mapped to a camel-case JSON key by Newtonsoft
 * attributes; a key the payload omits deserializes to null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.MonitoringService
{
    public class MonitoringServiceAddress
    {
        [JsonProperty("bunjiAddress")]
        public string BunjiAddress { get; set; }

        [JsonProperty("fullAddress")]
        public string FullAddress { get; set; }

        [JsonProperty("roadAddress")]
        public string RoadAddress { get; set; }
    }
}
