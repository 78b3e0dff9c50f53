/*
 * Request body holding the unshared store ids as a list of longs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerUpdateAgentUnsharedStoresReq
	{
		[JsonProperty("unsharedStoreIds")]
		public List<long> UnsharedStoreIds { get; set; }
	}
}
