using Newtonsoft.Json;

namespace TorviVex.Model.TermsOfUse
{
    /// <summary>
    /// 추가로 동의가 필요한 약관 데이터
    /// </summary>
    public class AgreementDto
    {
        /// <summary>
        /// 이용약관 동의 필요 여부 (true 필수,false 선택)
        /// </summary>
        [JsonProperty("agreeRequired")]
        public bool? AgreeRequired { get; set; }
        /// <summary>
        /// 약관 구분 타입 (TERM_OF_USE, PERSONAL_INFO, AGENCY_SERVICE, THIRD_PARTY, RECEIVE_AD)
        /// </summary>
        [JsonProperty("agreementType")]
        public string AgreementType { get; set; }
        /// <summary>
        /// 인증 필요시 true, 브라우져에서 동의할 경우 false
        /// </summary>
        [JsonProperty("certificationRequired")]
        public bool? CertificationRequired { get; set; }
        /// <summary>
        /// 이용약관 내용
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }
        /// <summary>
        /// 이용약관 조항별 약관 내용
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// 이용약관 아이디
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }
        /// <summary>
        /// 이용약관 제목
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary>
        /// 해당 이용약관의 최신 버전
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
