/*
 * Adds the AgentDto read from the agent key to BaseResponse.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdateAgentRes : BaseResponse
    {
        [JsonProperty("agent")] public AgentDto Agent { get; set; }
    }
}
