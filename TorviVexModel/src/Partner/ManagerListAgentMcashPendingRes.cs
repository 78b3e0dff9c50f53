/*
 * Returns pending mcash transfers plus totalPendingAmount, which is a double? rather than the
 * MoneyDto used in the balance response.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerListAgentMcashPendingRes : PaginationResponse
    {
        [JsonProperty("mcashTransfers")] public List<McashTransferDto> McashTransfers { get; set; }

        [JsonProperty("totalPendingAmount")] public double? TotalPendingAmount { get; set; }
    }
}
