using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.TermsOfUse
{
    /// <summary>
    /// ResLoginAgreement
    /// </summary>
    public class LoginAgreementRes : BaseResponse
    {
        /// <summary>
        /// agreements
        /// </summary>
        [JsonProperty("agreements")]
        public List<AgreementDto> Agreements { get; set; }
    }
}
