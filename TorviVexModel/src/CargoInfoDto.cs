using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 화물 정보
    /// </summary>
    public class CargoInfoDto
    {
        /// <summary>
        /// 화물 유형 코드
        /// </summary>
        [JsonProperty("cargoType")]
        public string CargoType { get; set; }
        /// <summary>
        /// 화물 부피
        /// </summary>
        [JsonProperty("cargoVolume")]
        public string CargoVolume { get; set; }
        /// <summary>
        /// 화물량 (박스에 담김)
        /// </summary>
        [JsonProperty("count")]
        public int? Count { get; set; }
    }
}
