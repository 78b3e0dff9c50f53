/*
 * Carries a store notice as three strings, title prefix, title and content, each under its own
 * key.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerNoticeToStoreReq
    {
        [JsonProperty("titlePrefix")] public string TitlePrefix { get; set; }

        [JsonProperty("content")] public string Content { get; set; }

        [JsonProperty("title")] public string Title { get; set; }
    }
}
