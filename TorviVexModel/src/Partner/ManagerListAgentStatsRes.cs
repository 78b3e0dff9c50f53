/*
 * Returns agent statistics as AgentStatsDto items under key agentStats, with the pagination
 * members inherited.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerListAgentStatsRes : PaginationResponse
    {
        [JsonProperty("agentStats")] public List<AgentStatsDto> AgentStats { get; set; }
    }
}
