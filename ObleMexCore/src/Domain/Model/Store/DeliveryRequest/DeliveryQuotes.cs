namespace ObleMex.Core.Domain.Model.Store.DeliveryRequest
{
    /// <summary>
    /// A delivery quote. It is an ExpectedDeliveryFee, so the quote itself is sent back with the
    /// request; Distance is in metres.
    /// </summary>
    public class DeliveryQuotes : ExpectedDeliveryFee
    {
        public double Distance { get; set; }   // 배송 거리 (m)
    }
}
