/*
 * Shapes the JSON for a confirmation: a list of orders, each with a nullable id, an origin name
 * and an origin location, plus the user recorded as modifier.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TorviVex.Model;

namespace ObleMex.Core.Presentation.Model
{
    public class EnforcedAssignmentConfirm
    {
        [JsonProperty("orders")]
        public List<OrderPush> Orders { get; set; }

        [JsonProperty("modifiedBy")]
        public RalnolinUserDto ModifiedBy { get; set; }

        public class OrderPush
        {
            [JsonProperty("id")]
            public long? Id { get; set; }

            [JsonProperty("originName")]
            public string OriginName { get; set; }

            [JsonProperty("origin")]
            public LocationDto Origin { get; set; }
        }
    }
}
