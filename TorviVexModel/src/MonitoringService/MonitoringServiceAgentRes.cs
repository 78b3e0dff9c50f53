/*
 * Describes an agent read from JSON, with a nullable numeric id, text fields and a nested partner
 * object; any key the payload leaves out stays null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.MonitoringService
{
    public class MonitoringServiceAgentRes
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("partner")]
        public MonitoringServicePartnerRes Partner { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
