/*
 * Summary of a partner with number, names, phone, user id and name, creation time and region
 * strings, deserialized by Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class PartnerInfoDto
	{
		/// <summary>
		/// PartnerId, UserId and CreatedAt are non-nullable, so an omitted key gives zero or
		/// default(DateTime) rather than null; IsAiDispatchEnabled is the only value-typed member
		/// that can be null.
		/// </summary>
		[JsonProperty("partnerId")]
		public long PartnerId { get; set; }

		[JsonProperty("partnerNumber")]
		public string PartnerNumber { get; set; }

		[JsonProperty("partnerName")]
		public string PartnerName { get; set; }

		[JsonProperty("phone1")]
		public string Phone1 { get; set; }

		[JsonProperty("userId")]
		public long UserId { get; set; }

		[JsonProperty("userName")]
		public string UserName { get; set; }

		[JsonProperty("ceoName")]
		public string CeoName { get; set; }

		[JsonProperty("createdAt")]
		public DateTime CreatedAt { get; set; }

		[JsonProperty("cityDo")]
		public string CityDo { get; set; }

		[JsonProperty("guGun")]
		public string GuGun { get; set; }

		[JsonProperty("eupMyunDong")]
		public string EupMyunDong { get; set; }

		[JsonProperty("isAiDispatchEnabled")]
		public bool? IsAiDispatchEnabled { get; set; }

	}
}
