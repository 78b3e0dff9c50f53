/*
 * Deposit value with its creation time and modifier; here Value is non-nullable, unlike in the
 * performance deposit response.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerGetPaymentDepositRes : BaseResponse
	{
		[JsonProperty("value")]
		public long Value { get; set; }

		[JsonProperty("createdAt")]
		public DateTime CreatedAt { get; set; }

		[JsonProperty("modifiedBy")]
		public string ModifiedBy { get; set; }
	}
}
