/*
 * Parameters for a pricing policy: a distance multiplier, a maximum deliverable distance, and a
 * list of StorePricingPolicyBinParamDto bins. Missing doubles read as 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    public class StorePricingPolicyParamDto
    {
        [JsonProperty("distanceMultiplier")]
        public double DistanceMultiplier { get; set; }

        [JsonProperty("maxDeliverableDistance")]
        public double MaxDeliverableDistance { get; set; }

        [JsonProperty("policyBinParams")]
        public List<StorePricingPolicyBinParamDto> PolicyBinParams { get; set; }
    }
}
