/*
 * Weather extra charge record for a partner: when it was enabled and disabled and by which users,
 * with an optional id and the nested PartnerDto.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class WeatherExtraChargeDto
    {
        /// <summary>
        /// Enable and disable each carry a time and a user, and every one of these is nullable,
        /// reading as null when absent.
        /// </summary>
        [JsonProperty("disabledAt")] public DateTime? DisabledAt { get; set; }

        [JsonProperty("disabledBy")] public RalnolinUserDto DisabledBy { get; set; }

        [JsonProperty("enabledAt")] public DateTime? EnabledAt { get; set; }

        [JsonProperty("enabledBy")] public RalnolinUserDto EnabledBy { get; set; }

        [JsonProperty("id")] public long? Id { get; set; }

        [JsonProperty("partner")] public PartnerDto Partner { get; set; }
    }
}
