using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorviVex.Model
{
    /// <summary>
    /// Error 의 Raw 정보
    /// </summary>
    public class StoreRawErrorDto
    {
        /// <summary>
        /// 가변 데이터
        /// </summary>
        [JsonProperty("data")]
        public JObject Data{ get; set; }

        /// <summary>
        /// 오류 code [1000: 스토어이름중복,1001: 스토어코드중복,1002: 스토어 코드 설정 형식 미준수]
        /// </summary>
        [JsonProperty("error")]
        public int Code { get; set; }

        /// <summary>
        /// 에러의 전체 메시지
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// 오류에 대한 상세한 정보 URI
        /// </summary>
        [JsonProperty("moreinfo")]
        public string MoreInfo { get; set; }
    }
}
