using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// 스토어 운영시간
    /// </summary>
    public class StoreHoursDto
    {
        /// <summary>
        /// 운영 종료 시간
        /// </summary>
        [JsonProperty("endTime")]
        public string EndTime { get; set; }
        /// <summary>
        /// 운영 시작 시간
        /// </summary>
        [JsonProperty("startTime")]
        public string StartTime { get; set; }
    }
}
