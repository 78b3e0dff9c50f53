/*
 * Holds a given value and an allowed value as ints; a missing key reads as 0.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store.Error
{
    public class PickupTimeErrorDto
    {
        [JsonProperty("given")]
        public int Given { get; set; }

        [JsonProperty("allowed")]
        public int Allowed { get; set; }
    }
}
