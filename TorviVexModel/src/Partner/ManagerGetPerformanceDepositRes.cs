/*
 * Same shape as the payment deposit response, except that Value is a nullable long, so an absent
 * value stays null.
 */
using System;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerGetPerformanceDepositRes : BaseResponse
	{
		[JsonProperty("value")]
		public long? Value { get; set; }

		[JsonProperty("createdAt")]
		public DateTime CreatedAt { get; set; }

		[JsonProperty("modifiedBy")]
		public string ModifiedBy { get; set; }
	}
}
