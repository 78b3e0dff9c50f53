/*
 * Answer to a username check. canUse is bool?, so it may come back as null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerCheckUsernameRes : BaseResponse
    {
        [JsonProperty("canUse")] public bool? CanUse { get; set; }
    }
}
