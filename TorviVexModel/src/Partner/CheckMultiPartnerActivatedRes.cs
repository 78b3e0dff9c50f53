/*
 * Response with one activation flag, which reads false when the key is missing.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class CheckMultiPartnerActivatedRes: BaseResponse
	{
		[JsonProperty("isActivated")]
		public bool IsActivated { get; set; }
	}
}
