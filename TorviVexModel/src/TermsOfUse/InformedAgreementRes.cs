using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.TermsOfUse
{
    /// <summary>
    /// ResInformedAgreement
    /// </summary>
    public class InformedAgreementRes : BaseResponse
    {
        /// <summary>
        /// agreements
        /// </summary>
        [JsonProperty("agreements")]
        public List<InformedAgreementDto> Agreements { get; set; }
    }
}
