/*
 * Holds a single allowed flag, which is false when the JSON omits it.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class PreemptAssignmentPolicyDto
	{
		[JsonProperty("allowed")]
		public bool Allowed { get; set; }
	}
}
