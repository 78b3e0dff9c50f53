/*
 * Response listing cargo owner names as strings; the list is null when the key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class CargoOwnersRes : BaseResponse
	{
		[JsonProperty("cargoOwnerNames")]
		public List<string> CargoOwnerNames { get; set; }
	}
}
