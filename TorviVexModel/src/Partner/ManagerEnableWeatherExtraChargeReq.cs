/*
 * Has the same single nullable partnerId shape as the disable request, used to switch the charge
 * on.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerEnableWeatherExtraChargeReq
    {
        [JsonProperty("partnerId")] public long? PartnerId { get; set; }
    }
}
