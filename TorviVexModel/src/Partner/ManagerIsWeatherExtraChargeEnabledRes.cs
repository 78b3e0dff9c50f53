/*
 * Reports whether weather extra charge is on. enabled is bool? and may be null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerIsWeatherExtraChargeEnabledRes : BaseResponse
    {
        [JsonProperty("enabled")] public bool? Enabled { get; set; }
    }
}
