/*
 * Maps a delivery class, its id and its display name, to and from JSON through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Order
{
    /// <summary>
    /// 요금제 (배송 구분)
    /// </summary>
    public class PricingPlanDto
    {
        [JsonProperty("deliveryClassId")]
        public string DeliveryClassId { get; set; }

        [JsonProperty("deliveryClassName")]
        public string DeliveryClassName { get; set; }
    }
}
