/*
 * Extra details attached to a delivery request. The deposit amount is a plain int, so a missing
 * key becomes 0.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.DeliveryRequest
{
    public class AdditionalInfoDto
    {
        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("disposableCupDepositAmount")]
        public int DisposableCupDepositAmount { get; set; }
    }
}
