/*
 * Certification record that holds a certId string, a certName and a nullable numeric id.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class NameCertificationDto
    {
        [JsonProperty("certId")] public string CertId { get; set; }

        [JsonProperty("certName")] public string CertName { get; set; }

        [JsonProperty("id")] public long? Id { get; set; }
    }
}
