/*
 * Flat JSON record of one order's number, partner, agent and store names and pending amount;
 * PendingAmount is nullable, so an absent value stays null rather than 0.
 */
using Newtonsoft.Json;

namespace ObleMex.Core.Presentation.Model
{
    public class EnforcedAssignmentMcashInfo
    {
        [JsonProperty("orderNumber")]
        public string OrderNumber { get; set; }

        [JsonProperty("partnerName")]
        public string PartnerName { get; set; }

        [JsonProperty("agentName")]
        public string AgentName { get; set; }

        [JsonProperty("storeName")]
        public string StoreName { get; set; }

        [JsonProperty("pendingAmount")]
        public long? PendingAmount { get; set; }
    }
}
