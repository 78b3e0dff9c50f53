/*
 * A road address split into string parts. The JSON keys siDo and siGunGu map to properties named
 * Sido and Sigungu. Renaming a property leaves the wire key unchanged, but changing a key string
 * breaks the mapping.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    public class StoreRoadAddressDto
    {
        [JsonProperty("buildingName")]
        public string BuildingName { get; set; }

        [JsonProperty("buildingNumber")]
        public string BuildingNumber { get; set; }

        [JsonProperty("detailAddress")]
        public string DetailAddress { get; set; }

        [JsonProperty("roadName")]
        public string RoadName { get; set; }

        [JsonProperty("siDo")]
        public string Sido { get; set; }

        [JsonProperty("siGunGu")]
        public string Sigungu { get; set; }
    }
}
