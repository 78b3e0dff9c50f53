/*
 * Returns the matching agents as AgentDto items under key agents, on top of the inherited
 * PaginationResponse members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerFindAgentsRes : PaginationResponse
    {
        [JsonProperty("agents")] public List<AgentDto> Agents { get; set; }
    }
}
