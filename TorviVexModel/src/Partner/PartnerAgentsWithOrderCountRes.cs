/*
 * Adds a list of AgentOrderCountDto entries, read from the agents key, to BaseResponse.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TorviVex.Model.Partner;

namespace TorviVex.Model.Partner
{
    public class PartnerAgentsWithOrderCountRes : BaseResponse
    {
        [JsonProperty("agents")] public List<AgentOrderCountDto> Agents { get; set; }
    }
}
