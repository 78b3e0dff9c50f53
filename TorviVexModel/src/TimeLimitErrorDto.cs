using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// Error 의 요약
    /// </summary>
    public class TimeLimitErrorDto : ErrorDto
    {
        /// <summary>
        /// 남을 시간 (초단위)
        /// </summary>
        [JsonProperty("remainingSeconds")]
        public long? RemainingSeconds { get; set; }
    }
}
