/*
 * Returns partner statistics as PartnerStatsDto items under key partnerStats, with the pagination
 * members inherited.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerListPartnerStatsRes : PaginationResponse
    {
        [JsonProperty("partnerStats")] public List<PartnerStatsDto> PartnerStats { get; set; }
    }
}
