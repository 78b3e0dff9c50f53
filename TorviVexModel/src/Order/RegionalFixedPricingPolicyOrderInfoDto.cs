/*
 * Pairs a pricing policy id with its name; the id is not nullable, so a missing key deserializes
 * as 0.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Order
{
    public class RegionalFixedPricingPolicyOrderInfoDto
    {
        [JsonProperty("pricingPolicyId")]
        public long PricingPolicyId { get; set; }

        [JsonProperty("pricingPolicyName")]
        public string PricingPolicyName { get; set; }
    }
}
