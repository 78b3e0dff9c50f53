/*
 * One titled fee. Amount is nullable, so a fee can carry no value at all.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.DeliveryRequest
{
    public class ExtraFeeDto
    {
        [JsonProperty("amount")]
        public int? Amount { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
