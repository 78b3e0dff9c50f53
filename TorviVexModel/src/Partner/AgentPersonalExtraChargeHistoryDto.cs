/*
 * One history row for an agent's personal extra charge, deserialized by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AgentPersonalExtraChargeHistoryDto
	{
		[JsonProperty("applicantOrderChannel")]
		public string ApplicantOrderChannel { get; set; }

		[JsonProperty("agentActivityName")]
		public string AgentActivityName { get; set; }

		[JsonProperty("agentPhoneNumber")]
		public string AgentPhoneNumber { get; set; }

		[JsonProperty("agentAssignedStoreCount")]
		public int AgentAssignedStoreCount { get; set; }

		/// <summary>
		/// Amounts come as plain doubles rather than MoneyDto. Like the store count and the active
		/// flag, they are non-nullable, so an omitted key reads as zero or false.
		/// </summary>
		[JsonProperty("agentPersonalExtraChargeAmount")]
		public double AgentPersonalExtraChargeAmount { get; set; }

		[JsonProperty("agentPersonalExtraChargeTotalAmount")]
		public double AgentPersonalExtraChargeTotalAmount { get; set; }

		[JsonProperty("agentPersonalExtraChargeActive")]
		public bool AgentPersonalExtraChargeActive { get; set; }

		[JsonProperty("employmentStatus")]
		public string EmploymentStatus { get; set; }
	}
}
