/*
 * Request body that pairs a GeoAddressDto with a free-text detail address and an address search
 * type, each under its own JSON key.
 */
using Newtonsoft.Json;
using TorviVex.Model.Geo;

namespace TorviVex.Model.Order
{
    public class ManagerUpdateDestinationReq
    {
        [JsonProperty("address")] public GeoAddressDto Address { get; set; }

        [JsonProperty("detailAddress")] public string DetailAddress { get; set; }
        [JsonProperty("addressSearchType")] public string AddressSearchType { get; set; }
    }
}
