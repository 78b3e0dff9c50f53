/*
 * Adds the PartnerDto read from the partner key to BaseResponse.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdatePartnerRes : BaseResponse
    {
        [JsonProperty("partner")] public PartnerDto Partner { get; set; }
    }
}
