/*
 * Pairs a nullable numeric id with a name to describe a claim code read from JSON.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.MonitoringService
{
    public class MonitoringServiceClaimCodeRes
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
