/*
 * Extends BaseResponse with a list of McashTransferDto entries and a nullable pending total, both
 * null when the JSON omits them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TorviVex.Model;

namespace TorviVex.Model.Partner
{
	public class AdminListPartnerMcashPendingRes : BaseResponse
	{
		[JsonProperty("mcashTransfers")]
		public List<McashTransferDto> McashTransfers { get; set; }

		[JsonProperty("totalPendingAmount")]
		public double? TotalPendingAmount { get; set; }
	}
}
