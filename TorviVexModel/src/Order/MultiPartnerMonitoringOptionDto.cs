/*
 * Multi-partner monitoring options: an on/off flag that reads false when absent, an optional base
 * partner id and the ids of the monitored partners.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Order
{
    public class MultiPartnerMonitoringOptionDto
    {
        [JsonProperty("useMultiPartnerMonitoring")]
        public bool UseMultiPartnerMonitoring { get; set; }
        [JsonProperty("basePartnerId")]
        public long? BasePartnerId { get; set; }
        [JsonProperty("monitoringPartnerIds")]
        public IEnumerable<long> MonitoringPartnerIds { get; set; }
    }
}
