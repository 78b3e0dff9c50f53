/*
 * Returns the weather extra charge policy as one WeatherExtraChargePolicyDto, beside the
 * BaseResponse members.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerGetWeatherExtraChargePolicyRes : BaseResponse
    {
        [JsonProperty("weatherExtraChargePolicy")]
        public WeatherExtraChargePolicyDto WeatherExtraChargePolicy { get; set; }
    }
}
