/*
 * Returns weather extra charge records as WeatherExtraChargeDto items under key
 * weatherExtraCharges, plus the inherited pagination members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerFindWeatherExtraChargeHistoryRes : PaginationResponse
    {
        [JsonProperty("weatherExtraCharges")] public List<WeatherExtraChargeDto> WeatherExtraCharges { get; set; }
    }
}
