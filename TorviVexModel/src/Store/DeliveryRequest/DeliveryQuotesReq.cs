/*
 * Requests a quote for one destination address under one monitoring partner id; an unset id is
 * written as 0.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.DeliveryRequest
{
    public class DeliveryQuotesReq
    {
        [JsonProperty("destAddress")]
        public StoreAddressDto DestAddress { get; set; }

        [JsonProperty("monitoringPartnerId")]
        public long MonitoringPartnerId { get; set; }
    }
}
