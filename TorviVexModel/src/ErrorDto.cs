using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// Error 의 요약
    /// </summary>
    public class ErrorDto : IError
    {
        /// <summary>
        /// 사용자 표시용 메시지
        /// </summary>
        [JsonProperty("displayMessage")]
        public string DisplayMessage { get; set; }

        /// <summary>
        /// 오류 코드 (숫자 및 문자)
        /// </summary>
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        /// <summary>
        /// 에러의 전체 메시지
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
