/*
 * Request that carries two certification strings under the certNum and recCert keys.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdateCertificationReq
    {
        [JsonProperty("certNum")] public string CertNum { get; set; }

        [JsonProperty("recCert")] public string RecCert { get; set; }
    }
}
