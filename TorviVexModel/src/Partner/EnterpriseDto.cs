/*
 * Holds a business's registration details, such as business number, CEO name, type and web site,
 * as strings. Newtonsoft binds each property to the camel-case key in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class EnterpriseDto
    {
        [JsonProperty("businessCondition")] public string BusinessCondition { get; set; }

        [JsonProperty("businessNumber")] public string BusinessNumber { get; set; }

        [JsonProperty("businessType")] public string BusinessType { get; set; }

        [JsonProperty("ceoName")] public string CeoName { get; set; }

        /// <summary>
        /// The wire key is kiccTid. Renaming the property keeps the JSON the same, but editing the
        /// attribute string changes it.
        /// </summary>
        [JsonProperty("kiccTid")] public string KiccTid { get; set; }

        [JsonProperty("name")] public string Name { get; set; }

        [JsonProperty("type")] public string Type { get; set; }

        [JsonProperty("webSite")] public string WebSite { get; set; }
    }
}
