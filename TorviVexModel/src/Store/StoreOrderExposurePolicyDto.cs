/*
 * One policy rule made of an attribute, an effect and a value, all free strings, plus an id and
 * timestamps. The value-type fields are not nullable, so missing keys give 0 and DateTime.MinValue
 * rather than null.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    public class StoreOrderExposurePolicyDto
    {
        [JsonProperty("attribute")]
        public string Attribute { get; set; }

        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("effect")]
        public string Effect { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
