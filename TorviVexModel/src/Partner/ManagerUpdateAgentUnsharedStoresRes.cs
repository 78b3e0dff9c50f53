/*
 * Response with one modified flag, which is false when the key is absent.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerUpdateAgentUnsharedStoresRes : BaseResponse
	{
		[JsonProperty("modified")]
		public bool Modified { get; set; }
	}
}
