using Newtonsoft.Json;

namespace TorviVex.Model.TermsOfUse
{
    /// <summary>
    /// 약관 버전 단위 정보
    /// </summary>
    public class AgreementIdWithVersionDto
    {
        /// <summary>
        /// 약관 아아디
        /// </summary>
        [JsonProperty("agreementId")]
        public int? AgreementId { get; set; }
        /// <summary>
        /// 약관 버전
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }
        /// <summary>
        /// 약관 동의 여부 (약관의 최신 버전에는 무시됨, 과거 버전만 지정)
        /// </summary>
        [JsonProperty("agree")]
        public bool? Agree { get; set; }
    }
}
