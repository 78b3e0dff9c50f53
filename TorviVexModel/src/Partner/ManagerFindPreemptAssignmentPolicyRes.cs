/*
 * Response whose JSON key data binds to the PreemptAssignmentPolicy property.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerFindPreemptAssignmentPolicyRes : BaseResponse
	{
		[JsonProperty("data")]
		public PreemptAssignmentPolicyDto PreemptAssignmentPolicy { get; set; }
	}
}
