/*
 * Identifies a regional fixed pricing policy by id and name.
 */
namespace ObleMex.Core.Domain.Model
{
    public class RegionalFixedPricingPolicy
    {
        public long PricingPolicyId { get; set; }
        public string PricingPolicyName { get; set; }
    }
}
