/*
 * Bank code and name pair, both bound to JSON strings by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class BankDto
	{
		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }
	}
}
