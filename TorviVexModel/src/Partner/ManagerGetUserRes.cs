/*
 * Returns a user, a manager type string, an operator and a partner object, plus three feature
 * flags.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerGetUserRes : BaseResponse
    {
        [JsonProperty("adminUser")] public RalnolinUserDto AdminUser { get; set; }

        [JsonProperty("managerType")] public string ManagerType { get; set; }

        [JsonProperty("operator")] public OperatorDto Operator { get; set; }

        [JsonProperty("partner")] public PartnerDto Partner { get; set; }

        /// <summary>
        /// The three Is* flags are plain bool, so a flag missing from the JSON reads as false.
        /// </summary>
        [JsonProperty("isStoreCheckEnabled")] public bool IsStoreCheckEnabled { get; set; }

        [JsonProperty("isStoreEditEnabled")] public bool IsStoreEditEnabled { get; set; }

        [JsonProperty("isAgentEditEnabled")] public bool IsAgentEditEnabled { get; set; }
    }
}
