using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// StoreAppliedExtraFeeDto
    /// </summary>
    public class StoreAppliedExtraFeeDto
    {
        /// <summary>
        /// 요금 프로필 ID
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }
        /// <summary>
        /// 추가 요금 제목
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary>
        /// 추가 요금 종류
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// 추가 요금 설명
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// 추가 요금 금액
        /// </summary>
        [JsonProperty("amount")]
        public int Amount { get; set; }
        /// <summary>
        /// 보내로 추가 비용
        /// </summary>
        [JsonProperty("ralnolinExtraCost")]
        public int RalnolinExtraCost { get; set; }
    }
}
