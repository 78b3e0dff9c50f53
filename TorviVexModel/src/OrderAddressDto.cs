using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 장소의 주소
    /// </summary>
    public class OrderAddressDto
    {
        /// <summary>
        /// 기본 주소
        /// </summary>
        [JsonProperty("baseAddress")]
        public string BaseAddress { get; set; }
        /// <summary>
        /// 번지 주소
        /// </summary>
        [JsonProperty("bunjiAddress")]
        public string BunjiAddress { get; set; }
        /// <summary>
        /// 번지수
        /// </summary>
        [JsonProperty("bunjiNo")]
        public string BunjiNo { get; set; }
        /// <summary>
        /// 시도
        /// </summary>
        [JsonProperty("cityDo")]
        public string CityDo { get; set; }
        /// <summary>
        /// 읍면동
        /// </summary>
        [JsonProperty("eupMyunDong")]
        public string EupMyunDong { get; set; }
        /// <summary>
        /// 구군
        /// </summary>
        [JsonProperty("guGun")]
        public string GuGun { get; set; }
        /// <summary>
        /// 좌표
        /// </summary>
        [JsonProperty("latLng")]
        public LatLngDto LatLng { get; set; }
        /// <summary>
        /// 리
        /// </summary>
        [JsonProperty("ri")]
        public string Ri { get; set; }
        /// <summary>
        /// 도로 주소
        /// </summary>
        [JsonProperty("roadAddress")]
        public string RoadAddress { get; set; }
        /// <summary>
        /// 도로명
        /// </summary>
        [JsonProperty("roadName")]
        public string RoadName { get; set; }
        /// <summary>
        /// 건물번호
        /// </summary>
        [JsonProperty("buildingNo")]
        public string BuildingNo { get; set; }
        /// <summary>
        /// 우편번호
        /// </summary>
        [JsonProperty("zipcode")]
        public string Zipcode { get; set; }
    }
}
