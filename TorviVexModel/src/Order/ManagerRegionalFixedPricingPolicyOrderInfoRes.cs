/*
 * Wraps a RegionalFixedPricingPolicyOrderInfoDto, read from the
 * regionalFixedPricingPolicyOrderInfo key, on top of the BaseResponse fields.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Order
{
    public class ManagerRegionalFixedPricingPolicyOrderInfoRes : BaseResponse
    {
        [JsonProperty("regionalFixedPricingPolicyOrderInfo")]
        public RegionalFixedPricingPolicyOrderInfoDto RegionalFixedPricingPolicyOrderInfo { get; set; }
    }
}
