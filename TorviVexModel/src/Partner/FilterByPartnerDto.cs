/*
 * Pairs a filter option string with an int order threshold that reads as 0 when its key is absent.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class FilterByPartnerDto
    {
        [JsonProperty("filterOption")] public string FilterOption { get; set; }

        [JsonProperty("minOrdersToPresent")] public int MinOrdersToPresent { get; set; }
    }
}
