/*
 * Carries the same three keys as OrderFilteringReq on top of TimeLimitResponse, so the two types
 * map field for field.
 */
using Newtonsoft.Json;
using TorviVex.Model.Partner;

namespace TorviVex.Model.Partner
{
    public class OrderFilteringRes : TimeLimitResponse
    {
        [JsonProperty("enabled")] public bool? IsEnabled { get; set; }
        [JsonProperty("filterByPartner")] public FilterByPartnerDto FilterByPartner { get; set; }
        [JsonProperty("filterByRegion")] public FilterByRegionDto FilterByRegion { get; set; }
    }
}
