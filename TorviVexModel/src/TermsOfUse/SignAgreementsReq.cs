using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.TermsOfUse
{
    /// <summary>
    /// ReqSign
    /// </summary>
    public class SignAgreementsReq
    {
        /// <summary>
        /// 약관 아이디 및 버전 정보 array
        /// </summary>
        [JsonProperty("versionsToSign")]
        public IEnumerable<AgreementIdWithVersionDto> VersionsToSign { get; set; }
        /// <summary>
        /// 이무인 약관 개정에 대한 인증서 아이디
        /// </summary>
        [JsonProperty("certId")]
        public string CertId { get; set; }
    }
}
