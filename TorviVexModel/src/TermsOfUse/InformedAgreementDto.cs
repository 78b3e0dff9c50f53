using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.TermsOfUse
{
    /// <summary>
    /// 추가로 동의가 필요한 약관 데이터
    /// </summary>
    public class InformedAgreementDto
    {
        /// <summary>
        /// 이용약관 동의 필요 여부 (true 필수,false 선택)
        /// </summary>
        [JsonProperty("agreeRequired")]
        public bool? AgreeRequired { get; set; }
        /// <summary>
        /// 약관 동의 여부 (formType=agreement 에서는 사용되지 않습니다.)
        /// </summary>
        [JsonProperty("agreed")]
        public bool? Agreed { get; set; }
        /// <summary>
        /// 조항 단위 정보
        /// </summary>
        [JsonProperty("agreementContents")]
        public List<AgreementContentDto> AgreementContents { get; set; }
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
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// 약관의 정정이나 개정 이력을 관리, 현재는 무조건 false만 전송 (true일 경우 contents에 버전별 약관을 발송함)
        /// </summary>
        [JsonProperty("historyRequired")]
        public bool? HistoryRequired { get; set; }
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
    }
}
