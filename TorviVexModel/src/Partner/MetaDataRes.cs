/*
 * Response carrying a nullable store count limit and the minimum and maximum personal extra charge
 * amounts as MoneyDto values.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class MetaDataRes : BaseResponse
	{
		[JsonProperty("maxUnsharedStoreCount")]
		public long? MaxUnsharedStoreCount { get; set; }

		[JsonProperty("agentPersonalExtraChargeMinAmount")]
		public MoneyDto AgentPersonalExtraChargeMinAmount { get; set; }

		[JsonProperty("agentPersonalExtraChargeMaxAmount")]
		public MoneyDto AgentPersonalExtraChargeMaxAmount { get; set; }
	}
}
