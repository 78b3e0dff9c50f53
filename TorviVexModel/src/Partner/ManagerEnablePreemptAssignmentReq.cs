/*
 * Request carrying an optional partner id, an enabled flag and an optional duration.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerEnablePreemptAssignmentReq
	{
		[JsonProperty("partnerId")]
		public long? PartnerId { get; set; }

		/// <summary>
		/// Include makes the serializer write enabled even when it is false, overriding any setting
		/// that drops default values.
		/// </summary>
		[JsonProperty("enabled", DefaultValueHandling = DefaultValueHandling.Include)]
		public bool Enabled { get; set; }

		[JsonProperty("duration")]
		public int? Duration { get; set; }
	}
}
