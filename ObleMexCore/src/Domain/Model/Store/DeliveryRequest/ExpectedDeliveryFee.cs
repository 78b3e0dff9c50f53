using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model.Store.DeliveryRequest
{
    /// <summary>
    /// The quoted fee sent back with a delivery request.
    /// </summary>
    public class ExpectedDeliveryFee
    {
        public int? BaseFee { get; set; }   // 기본 배송비
        public List<ExtraFee> ExtraFees { get; set; }   // 할증 목록
    }
}
