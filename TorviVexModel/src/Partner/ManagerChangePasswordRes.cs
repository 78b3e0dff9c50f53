/*
 * Returns the affected user as a RalnolinUserDto, alongside the BaseResponse members.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerChangePasswordRes : BaseResponse
    {
        [JsonProperty("user")] public RalnolinUserDto User { get; set; }
    }
}
