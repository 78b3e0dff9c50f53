/*
 * Partner search criteria: CEO name, dong name, partner name, phone and username, all typed
 * Emptiable<string>, plus paging values.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerFindPartnersReq
    {
        [JsonProperty("ceoName")] public Emptiable<string> CeoName { get; set; }

        [JsonProperty("dongName")] public Emptiable<string> DongName { get; set; }

        /// <summary>
        /// Page and size are nullable ints, so either may be left null.
        /// </summary>
        [JsonProperty("page")] public int? Page { get; set; }

        [JsonProperty("partnerName")] public Emptiable<string> PartnerName { get; set; }

        [JsonProperty("phone")] public Emptiable<string> Phone { get; set; }

        [JsonProperty("size")] public int? Size { get; set; }

        [JsonProperty("username")] public Emptiable<string> Username { get; set; }
    }
}
