/*
 * Filters an operator search by name, operator number and username, each wrapped in Emptiable. It
 * also carries page, size and a multi-partner monitoring option.
 */
using Newtonsoft.Json;
using TorviVex.Model.Order;

namespace TorviVex.Model.Partner
{
    public class ManagerFindOperatorsReq
    {
        [JsonProperty("name")] public Emptiable<string> Name { get; set; }

        [JsonProperty("operatorNumber")] public Emptiable<string> OperatorNumber { get; set; }

        [JsonProperty("page")] public int? Page { get; set; }

        /// <summary>
        /// Here partnerId is a plain long?, unlike the Emptiable&lt;long?&gt; used in the agent and
        /// stats searches.
        /// </summary>
        [JsonProperty("partnerId")] public long? PartnerId { get; set; }

        [JsonProperty("size")] public int? Size { get; set; }

        [JsonProperty("username")] public Emptiable<string> Username { get; set; }

        [JsonProperty("multiPartnerMonitoringOption")]
        public MultiPartnerMonitoringOptionDto MultiPartnerMonitoringOption { get; set; }
    }
}
