/*
 * Order filtering settings: an enabled flag, mapped from the JSON key enabled onto IsEnabled, plus
 * partner and region filters. All three are optional.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class OrderFilteringReq
    {
        [JsonProperty("enabled")] public bool? IsEnabled { get; set; }
        [JsonProperty("filterByPartner")] public FilterByPartnerDto FilterByPartner { get; set; }
        [JsonProperty("filterByRegion")] public FilterByRegionDto FilterByRegion { get; set; }
    }
}
