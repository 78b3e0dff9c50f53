/*
 * Statistics for one agent: the nested AgentDto alongside averages, counts, distance and MoneyDto
 * totals, all mapped by Newtonsoft.Json from their JsonProperty keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AgentStatsDto
	{
		[JsonProperty("agent")]
		public AgentDto Agent { get; set; }

		/// <summary>
		/// Averages are nullable doubles, so a missing value stays null instead of becoming zero.
		/// </summary>
		[JsonProperty("averageDeliverySeconds")]
		public double? AverageDeliverySeconds { get; set; }

		[JsonProperty("averagePickUpSeconds")]
		public double? AveragePickUpSeconds { get; set; }

		[JsonProperty("completedOrderCount")]
		public int? CompletedOrderCount { get; set; }

		[JsonProperty("currentOrderCount")]
		public int? CurrentOrderCount { get; set; }

		/// <summary>
		/// The nested AgentDto has a member under this same key; the two are filled from separate
		/// places in the JSON, and nothing here keeps them equal.
		/// </summary>
		[JsonProperty("mcashAmount")]
		public MoneyDto McashAmount { get; set; }

		/// <summary>
		/// Each pending amount has a matching nullable count field, and this class does not check
		/// that the two agree.
		/// </summary>
		[JsonProperty("mcashPartnerPendingAmount")]
		public MoneyDto McashPartnerPendingAmount { get; set; }

		[JsonProperty("mcashPartnerPendingCount")]
		public int? McashPartnerPendingCount { get; set; }

		[JsonProperty("mcashSendPendingAmount")]
		public MoneyDto McashSendPendingAmount { get; set; }

		[JsonProperty("mcashSendPendingCount")]
		public int? McashSendPendingCount { get; set; }

		[JsonProperty("orderFeeStatuses")]
		public List<string> OrderFeeStatuses { get; set; }

		[JsonProperty("totalCardCreditTransfer")]
		public MoneyDto TotalCardCreditTransfer { get; set; }

		[JsonProperty("totalCash")]
		public MoneyDto TotalCash { get; set; }

		[JsonProperty("totalDistance")]
		public double? TotalDistance { get; set; }

		[JsonProperty("totalOrderCount")]
		public int? TotalOrderCount { get; set; }

		[JsonProperty("totalProfit")]
		public MoneyDto TotalProfit { get; set; }

		[JsonProperty("totalReceiveCashTransfer")]
		public MoneyDto TotalReceiveCashTransfer { get; set; }

		/// <summary>
		/// Renaming the C# property is harmless as long as the JsonProperty string stays the same,
		/// since that string defines the wire name.
		/// </summary>
		[JsonProperty("totalWithdrawl")]
		public MoneyDto TotalWithdrawl { get; set; }

		[JsonProperty("totalAgentPersonalExtraChargeAmount")]
		public MoneyDto TotalAgentPersonalExtraChargeAmount { get; set; }
	}
}
