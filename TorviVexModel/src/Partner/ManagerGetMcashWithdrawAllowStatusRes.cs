/*
 * Returns the withdraw allow status as a plain string under key status.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerGetMcashWithdrawAllowStatusRes : BaseResponse
    {
        [JsonProperty("status")] public string Status { get; set; }
    }
}
