/*
 * Pairs a policy type string with its parameters: the multiplier, the maximum distance and the
 * bins.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    public class StorePricingPolicyDto
    {
        [JsonProperty("policyParam")]
        public StorePricingPolicyParamDto PolicyParam { get; set; }

        [JsonProperty("policyType")]
        public string PolicyType { get; set; }
    }
}
