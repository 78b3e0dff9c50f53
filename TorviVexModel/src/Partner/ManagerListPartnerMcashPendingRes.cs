/*
 * Has the same shape as the agent pending response: mcashTransfers as McashTransferDto items and a
 * double? totalPendingAmount.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerListPartnerMcashPendingRes : PaginationResponse
    {
        [JsonProperty("mcashTransfers")] public List<McashTransferDto> McashTransfers { get; set; }

        [JsonProperty("totalPendingAmount")] public double? TotalPendingAmount { get; set; }
    }
}
