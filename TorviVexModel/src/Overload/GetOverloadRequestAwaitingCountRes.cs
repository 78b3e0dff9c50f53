/*
 * Adds a nullable count of awaiting overload requests to BaseResponse.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Overload
{
    public class GetOverloadRequestAwaitingCountRes : BaseResponse
    {
        [JsonProperty("count")] public int? Count { get; set; }
    }
}
