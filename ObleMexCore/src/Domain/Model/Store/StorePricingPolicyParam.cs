using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model.Store
{
    public class StorePricingPolicyParam
    {
        public double DistanceMultiplier { get; set; }   // 거리 배수
        public double MaxDeliverableDistance { get; set; }   // 최대 배송 가능 거리 (km)
        public List<StorePricingPolicyBinParam> PolicyBinParams { get; set; }   // 거리 구간별 요금
    }
}
