/*
 * One give-up policy for a partner, with a free count, a fee and an effective date. Id and the
 * date are nullable, while PartnerId and FreeGiveUpCount default to zero when absent.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class PartnerAgentGiveUpPolicyDto
	{
		[JsonProperty("id")]
		public long? Id { get; set; }

		[JsonProperty("partnerId")]
		public long PartnerId { get; set; }

		[JsonProperty("freeGiveUpCount")]
		public int FreeGiveUpCount { get; set; }

		[JsonProperty("giveUpFee")]
		public MoneyDto GiveUpFee { get; set; }

		[JsonProperty("effectiveDate")]
		public DateTime? EffectiveDate { get; set; }
	}
}
