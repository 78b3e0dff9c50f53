using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 응답 헤더
    /// </summary>
    public class BaseResponse : IResponse<ErrorDto>
    {
        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [JsonProperty("error")]
        public ErrorDto Error { get; set; }

        /// <summary>
        /// 성공 여부
        /// </summary>
        [JsonProperty("success")]
        public bool? Success { get; set; }
    }
}
