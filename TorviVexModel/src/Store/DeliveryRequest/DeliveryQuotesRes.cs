/*
 * Wraps the quote data under the "data" key, in addition to the fields of StoreBaseResponse.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.DeliveryRequest
{
    public class DeliveryQuotesRes : StoreBaseResponse
    {
        [JsonProperty("data")]
        public DeliveryQuotesDto Data { get; set; }
    }
}
