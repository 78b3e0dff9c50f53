using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// store 전용 Error 의 요약
    /// </summary>
    public class StoreErrorDto : ErrorDto
    {
        /// <summary>
        /// Error 의 요약
        /// </summary>
        [JsonProperty("rawErrorData")]
        public StoreRawErrorDto RawErrorData { get; set; }
    }
}
