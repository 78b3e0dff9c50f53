/*
 * Preempt assignment state: a plain enabled flag and an optional duration.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class PreemptAssignmentDto
	{
		[JsonProperty("enabled")]
		public bool Enabled { get; set; }

		[JsonProperty("duration")]
		public int? Duration { get; set; }

	}
}
