/*
 * PubNub subscription settings: a channel name plus cipher and subscribe keys, each a plain
 * string.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class PubnubDto
    {
        [JsonProperty("channel")] public string Channel { get; set; }

        [JsonProperty("cipherKey")] public string CipherKey { get; set; }

        [JsonProperty("subscribeKey")] public string SubscribeKey { get; set; }
    }
}
