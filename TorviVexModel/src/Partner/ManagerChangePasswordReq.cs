/*
 * Carries a username with its current and new passwords, each as a string under the matching
 * camel-case key.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerChangePasswordReq
    {
        [JsonProperty("currentPassword")] public string CurrentPassword { get; set; }

        [JsonProperty("newPassword")] public string NewPassword { get; set; }

        [JsonProperty("username")] public string Username { get; set; }
    }
}
