/*
 * Code and name pair deserialized from a contract type object.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AgentContractTypeDto
	{
		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }
	}
}
