/*
 * Query for cargo owner history, with a date range, an optional partner, paging and an owner name
 * filter.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class CargoOwnersHistoriesReq
	{
		[JsonProperty("partnerId")]
		public long? PartnerId { get; set; }

		/// <summary>
		/// StartDate and EndDate are non-nullable, so when they are left unset they hold
		/// default(DateTime), not null.
		/// </summary>
		[JsonProperty("startDate")]
		public DateTime StartDate { get; set; }

		[JsonProperty("endDate")]
		public DateTime EndDate { get; set; }

		[JsonProperty("size")]
		public int? Size { get; set; }

		[JsonProperty("page")]
		public int? Page { get; set; }

		[JsonProperty("cargoOwnerName")]
		public string CargoOwnerName { get; set; }
	}
}
