/*
 * Sends one username string under key username, to be checked.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerCheckUsernameReq
    {
        [JsonProperty("username")] public string Username { get; set; }
    }
}
