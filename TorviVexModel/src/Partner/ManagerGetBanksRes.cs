/*
 * Returns a list of BankDto under key banks, beside the BaseResponse members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerGetBanksRes : BaseResponse
    {
        [JsonProperty("banks")] public List<BankDto> Banks { get; set; }
    }
}
