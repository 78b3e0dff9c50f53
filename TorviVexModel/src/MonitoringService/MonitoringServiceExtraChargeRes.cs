/*
 * One named charge whose amount is nullable, so a missing amount stays null instead of becoming
 * zero.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.MonitoringService
{
    public class MonitoringServiceExtraChargeRes
    {
        [JsonProperty("amount")]
        public double? Amount { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
