/*
 * Adds a single OverloadRequestDto, read from the data key, to BaseResponse.
 */
using Newtonsoft.Json;
using TorviVex.Model.Overload;

namespace TorviVex.Model.Overload
{
    public class GetOverloadRequestRes : BaseResponse
    {
        [JsonProperty("data")] public OverloadRequestDto Data { get; set; }
    }
}
