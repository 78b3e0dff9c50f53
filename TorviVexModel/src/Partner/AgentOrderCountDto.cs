/*
 * Per-agent order summary deserialized by Newtonsoft.Json. It combines identity, contact, partner
 * and position data with long? counters for assigned and picked-up orders, kept separately for own
 * and shared orders, plus flags for the kinds of orders held.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AgentOrderCountDto
	{
		[JsonProperty("agentId")]
		public long? AgentId { get; set; }

		[JsonProperty("agentNumber")]
		public string AgentNumber { get; set; }

		/// <summary>
		/// Each counter is nullable and independent of its Shared counterpart; this class derives
		/// no totals, so a sum such as Assigned plus SharedAssigned needs null checks first.
		/// </summary>
		[JsonProperty("assigned")]
		public long? Assigned { get; set; }

		[JsonProperty("contact")]
		public ContactDto Contact { get; set; }

		[JsonProperty("employmentStatus")]
		public string EmploymentStatus { get; set; }

		[JsonProperty("handlingCargoTypes")]
		public List<string> HandlingCargoTypes { get; set; }

		[JsonProperty("latLng")]
		public LatLngDto LatLng { get; set; }

		[JsonProperty("orderStatus")]
		public string OrderStatus { get; set; }

		[JsonProperty("otherPartnerAgent")]
		public bool? OtherPartnerAgent { get; set; }

		[JsonProperty("partner")]
		public PartnerDto Partner { get; set; }

		[JsonProperty("pickedup")]
		public long? Pickedup { get; set; }

		[JsonProperty("sharedAssigned")]
		public long? SharedAssigned { get; set; }

		[JsonProperty("sharedPickedup")]
		public long? SharedPickedup { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("vehicleType")]
		public string VehicleType { get; set; }

		[JsonProperty("hasDirectDelivery")]
		public bool? HasDirectDelivery { get; set; }

		[JsonProperty("hasYogiyoExpressDelivery")]
		public bool? HasYogiyoExpressDelivery { get; set; }

		/// <summary>
		/// The last three flags are plain bools that read false when absent, unlike the two
		/// nullable flags above them.
		/// </summary>
		[JsonProperty("hasRalnolinOrder")]
		public bool HasRalnolinOrder { get; set; }

		[JsonProperty("hasOptionalOrder")]
		public bool HasOptionalOrder { get; set; }

		[JsonProperty("hasKnowkOrder")]
		public bool HasKnowkOrder { get; set; }
	}
}
