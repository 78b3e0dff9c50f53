/*
 * Adds a certificate id string, read from certId, to BaseResponse.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdateCertificationRes : BaseResponse
    {
        [JsonProperty("certId")] public string CertId { get; set; }
    }
}
