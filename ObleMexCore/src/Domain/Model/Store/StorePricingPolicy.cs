namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// 상점 배송비 정책
    /// </summary>
    public class StorePricingPolicy
    {
        public string PolicyType { get; set; }
        public StorePricingPolicyParam PolicyParam { get; set; }
    }
}
