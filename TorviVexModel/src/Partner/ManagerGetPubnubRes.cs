/*
 * Returns a PubnubDto under key pubnub, beside the BaseResponse members.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerGetPubnubRes : BaseResponse
    {
        [JsonProperty("pubnub")] public PubnubDto Pubnub { get; set; }
    }
}
