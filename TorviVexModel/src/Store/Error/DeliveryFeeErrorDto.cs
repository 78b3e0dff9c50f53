/*
 * Pairs the expected fee with the calculated fee, so their TotalFee values can be compared
 * directly.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.Error
{
    public class DeliveryFeeErrorDto
    {
        [JsonProperty("expected_delivery_fee")]
        public DeliveryFeeDto ExpectedDeliveryFee { get; set; }

        [JsonProperty("calculated_delivery_fee")]
        public DeliveryFeeDto CalculatedDeliveryFee { get; set; }
    }
}
