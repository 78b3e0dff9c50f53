/*
 * A plain pair: a delivery class identifier and its display name.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PricingPlan
    {
        public string DeliveryClassId { get; set; }   // 배송 구분
        public string DeliveryClassName { get; set; }
    }
}
