/*
 * Response with one flag bound to the JSON key enable, which is false when omitted.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerPartnerPerformanceDepositRes : BaseResponse
	{
		[JsonProperty("enable")]
		public bool Enable { get; set; }
	}
}
