/*
 * JSON shape of an agent marker on the map: inherited latitude and longitude plus id, name,
 * status, and the assigned and picked-up counts.
 */
using Newtonsoft.Json;

namespace ObleMex.Core.Presentation.Model.Map
{
    public class AgentPin : MapCoordinate
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("assigned")]
        public long AssignedCount { get; set; }

        [JsonProperty("pickedup")]
        public long PickedUpCount { get; set; }
    }
}
