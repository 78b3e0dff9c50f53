using System.Collections.Generic;
using System.Linq;

namespace ObleMex.Core.Domain.Model.TermsOfUse
{
    /// <summary>
    /// An agreement with its content history, newest first, as shown on the settings page.
    /// </summary>
    public class InformedAgreement
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public bool IsOptional { get; set; }   // 선택 동의
        public bool? Agreed { get; set; }   // 동의 여부
        public bool? CertificationRequired { get; set; }   // 본인 인증 필요
        public bool? HistoryRequired { get; set; }   // 변경 이력 표시
        public List<AgreementContent> Contents { get; set; }

        public string LastestVersion => Contents?.FirstOrDefault()?.Version;   // 최신 버전
    }
}
