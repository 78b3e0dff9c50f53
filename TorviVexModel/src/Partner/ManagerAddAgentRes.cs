/*
 * Response to adding an agent. It has the BaseResponse members plus the resulting AgentDto under
 * key agent.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerAddAgentRes : BaseResponse
    {
        [JsonProperty("agent")] public AgentDto Agent { get; set; }
    }
}
