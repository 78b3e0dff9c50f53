using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// StoreAddressDto
    /// </summary>
    public class StoreAddressDto
    {
        /// <summary>
        /// 주소 제공자
        /// </summary>
        [JsonProperty("addressProvider")]
        public string AddressProvider { get; set; }
        /// <summary>
        /// BeonjiAddressDto
        /// </summary>
        [JsonProperty("beonjiAddress")]
        public StoreBeonjiAddressDto BeonjiAddress { get; set; }
        /// <summary>
        /// LatLngDto
        /// </summary>
        [JsonProperty("latlng")]
        public StoreLatLngDto LatLng { get; set; }
        /// <summary>
        /// RoadAddressDto
        /// </summary>
        [JsonProperty("roadAddress")]
        public StoreRoadAddressDto RoadAddress { get; set; }
    }
}
