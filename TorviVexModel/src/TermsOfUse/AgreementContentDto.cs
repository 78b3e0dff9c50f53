using Newtonsoft.Json;

namespace TorviVex.Model.TermsOfUse
{
    /// <summary>
    /// 조항 단위 정보
    /// </summary>
    public class AgreementContentDto
    {
        /// <summary>
        /// 약관 조항별 내용
        /// </summary>
        [JsonProperty("contents")]
        public string Contents { get; set; }
        /// <summary>
        /// 약관 일자 (formType=agreement 에서는 사용되지 않습니다.)
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }
        /// <summary>
        /// historyRequired=true 인 경우 각 버전을 명시해야 합니다. formType=agreement 에서는 사용되지 않습니다.
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
