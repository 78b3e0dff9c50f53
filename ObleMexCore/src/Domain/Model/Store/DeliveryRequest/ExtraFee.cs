/*
 * A named extra charge on a delivery request; its amount may be absent.
 */
namespace ObleMex.Core.Domain.Model.Store.DeliveryRequest
{
    public class ExtraFee
    {
        public string Title { get; set; }   // 할증명
        public int? Amount { get; set; }   // 할증 금액
    }
}
