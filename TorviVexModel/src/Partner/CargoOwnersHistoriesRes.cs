/*
 * Paged response that adds a list of agent extra charge history rows to PaginationResponse.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class CargoOwnersHistoriesRes : PaginationResponse
	{
		[JsonProperty("agentExtraChargeHistories")]
		public List<AgentPersonalExtraChargeHistoryDto> AgentExtraChargeHistories { get; set; }
	}
}
