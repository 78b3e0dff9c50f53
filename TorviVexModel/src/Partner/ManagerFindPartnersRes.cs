/*
 * Wraps the matched partners as a list of PartnerDto, on top of PaginationResponse.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerFindPartnersRes : PaginationResponse
    {
        [JsonProperty("partners")] public List<PartnerDto> Partners { get; set; }
    }
}
