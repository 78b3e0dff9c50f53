/*
 * Account holder and number strings, with the bank nested as a BankDto code and name pair.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class BankAccountDto
	{
		[JsonProperty("accountHolder")]
		public string AccountHolder { get; set; }

		[JsonProperty("accountNumber")]
		public string AccountNumber { get; set; }

		[JsonProperty("bank")]
		public BankDto Bank { get; set; }
	}
}
