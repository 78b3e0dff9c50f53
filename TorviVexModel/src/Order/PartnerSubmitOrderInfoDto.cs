/*
 * Carries a single string read from the requestUsername key.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Order
{
    public class PartnerSubmitOrderInfoDto
    {
        [JsonProperty("requestUsername")]
        public string RequestUsername { get; set; }
    }
}
