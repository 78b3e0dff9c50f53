/*
 * JSON shapes for an order marker. OrderPin carries its id, number, sharing flag and delivery
 * type, with origin and destination points under the org and dest keys, each a named coordinate.
 */
using Newtonsoft.Json;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Presentation.Model.Map
{
    public class OrderCoordinate : MapCoordinate
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class OrderPin
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("number")]
        public int Number { get; set; }

        [JsonProperty("isShared")]
        public bool IsShared { get; set; }

        [JsonProperty("agentDeliveryType")]
        public DisplayDeliveryType DisplayDeliveryType { get; set; }

        [JsonProperty("org")]
        public OrderCoordinate Origin { get; set; }

        [JsonProperty("dest")]
        public OrderCoordinate Destination { get; set; }
    }
}
