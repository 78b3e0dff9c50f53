/*
 * Adds a message and an updateAvailable flag to BaseResponse; a missing flag deserializes as
 * false.
 */
using Newtonsoft.Json;
namespace TorviVex.Model.Order
{
    public class ManagerUpdateDestinationAvailableRes : BaseResponse
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("updateAvailable")]
        public bool UpdateAvailable { get; set; }
    }
}
