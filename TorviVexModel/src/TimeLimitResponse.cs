using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 시간제한 응답 헤더
    /// </summary>
    public class TimeLimitResponse : IResponse<TimeLimitErrorDto>
    {
        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [JsonProperty("error")]
        public TimeLimitErrorDto Error { get; set; }

        /// <summary>
        /// 성공 여부
        /// </summary>
        [JsonProperty("success")]
        public bool? Success { get; set; }
    }
}
