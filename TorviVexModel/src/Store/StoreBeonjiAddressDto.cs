using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// 지번 주소
    /// </summary>
    public class StoreBeonjiAddressDto
    {
        /// <summary>
        /// 지번
        /// </summary>
        [JsonProperty("beonji")]
        public string Beonji { get; set; }
        /// <summary>
        /// 상세 주소
        /// </summary>
        [JsonProperty("detailAddress")]
        public string DetailAddress { get; set; }
        /// <summary>
        /// 읍면동리
        /// </summary>
        [JsonProperty("eupMyeonDongRi")]
        public string EupMyeonDongRi { get; set; }
        /// <summary>
        /// 시도
        /// </summary>
        [JsonProperty("siDo")]
        public string Sido { get; set; }
        /// <summary>
        /// 시군구
        /// </summary>
        [JsonProperty("siGunGu")]
        public string Sigungu { get; set; }
    }
}
