/*
 * Response with a partner id and an enabled state; the JSON key enabled binds to IsEnabled.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AgentPurchasePermissionEditPolicyRes : BaseResponse
	{
		[JsonProperty("partnerId")]
		public long PartnerId { get; set; }

		[JsonProperty("enabled")]
		public bool IsEnabled { get; set; }
	}
}
