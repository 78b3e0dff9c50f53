/*
 * Selects pending mcash transfers by agent id and partner id, with paging. All four fields are
 * nullable.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerListAgentMcashPendingReq
    {
        [JsonProperty("agentId")] public long? AgentId { get; set; }

        [JsonProperty("partnerId")] public long? PartnerId { get; set; }

        [JsonProperty("page")] public int? Page { get; set; }

        [JsonProperty("size")] public int? Size { get; set; }
    }
}
