/*
 * Response wrapping a list of give-up policies under the JSON key data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class FindPartnerAgentGiveUpPolicyRes : BaseResponse
	{
		[JsonProperty("data")]
		public List<PartnerAgentGiveUpPolicyDto> Data { get; set; }
	}
}
