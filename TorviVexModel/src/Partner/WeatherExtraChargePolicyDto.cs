/*
 * Policy entry holding whether the charge is allowed for the nested partner and when it was last
 * updated; all three fields are nullable.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class WeatherExtraChargePolicyDto
    {
        [JsonProperty("allowed")] public bool? Allowed { get; set; }

        [JsonProperty("parter")] public PartnerDto Parter { get; set; }

        [JsonProperty("updatedAt")] public DateTime? UpdatedAt { get; set; }
    }
}
