/*
 * Response listing stores as UnsharedStoreDto entries under the key stores.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerGetAgentUnsharedStoresRes : BaseResponse
	{
		[JsonProperty("stores")]
		public List<UnsharedStoreDto> Stores { get; set; }
	}
}
