/*
 * Carries only a nullable partner id, used to turn the weather extra charge off.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerDisableWeatherExtraChargeReq
    {
        [JsonProperty("partnerId")] public long? PartnerId { get; set; }
    }
}
