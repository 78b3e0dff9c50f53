using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// PickupRequestTimeDto
    /// </summary>
    public class PickupRequestTimeDto
    {
        /// <summary>
        /// 배차 시간
        /// </summary>
        [JsonProperty("time")]
        public int Time { get; set; }
        /// <summary>
        /// 활성화 여부
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }
}
