/*
 * Adds a nullable order id to BaseResponse; it is null when the key is absent.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Order
{
    public class ManagerUpdateDestinationRes : BaseResponse
    {
        [JsonProperty("orderId")] public long? OrderId { get; set; }
    }
}
