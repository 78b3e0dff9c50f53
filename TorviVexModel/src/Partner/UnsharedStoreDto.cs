/*
 * One store entry with id, name, status, creation time, manage type and an optional monitoring
 * partner.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
	public class UnsharedStoreDto
	{
		/// <summary>
		/// MonitoringPartnerId is the only nullable value-typed member; Id and CreatedAt fall back
		/// to their defaults when absent.
		/// </summary>
		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("createdAt")]
		public DateTime CreatedAt { get; set; }

		[JsonProperty("manageType")]
		public string ManageType { get; set; }

		[JsonProperty("monitoringPartnerId")]
		public long? MonitoringPartnerId { get; set; }

		[JsonProperty("monitoringPartnerName")]
		public string MonitoringPartnerName { get; set; }
	}
}
