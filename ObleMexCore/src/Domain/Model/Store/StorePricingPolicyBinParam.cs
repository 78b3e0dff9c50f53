namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// One distance band of the pricing policy, from StartPoint to EndPoint in kilometres.
    /// </summary>
    public class StorePricingPolicyBinParam
    {
        public StorePricingPolicyBinType Type { get; set; }   // 정액/정률
        public double StartPoint { get; set; }   // 시작 거리
        public double EndPoint { get; set; }   // 종료 거리
        public int Cost { get; set; }   // 요금
        public double UnitDist { get; set; }   // 단위 거리
    }
}
