/*
 * Holds two on/off flags and an exposure time in seconds. All three are non-nullable, so absent
 * keys read as false, false and 0.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class FilterByRegionDto
    {
        [JsonProperty("blindEnabled")] public bool IsBlindEnabled { get; set; }

        [JsonProperty("delayEnabled")] public bool IsDelayEnabled { get; set; }

        [JsonProperty("exposeInSec")] public int ExposeInSec { get; set; }
    }
}
