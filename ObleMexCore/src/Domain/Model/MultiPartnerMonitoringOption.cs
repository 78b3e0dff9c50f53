/*
 * Multi-partner monitoring settings: an on switch, an optional base partner and the monitored
 * partner ids.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObleMex.Core.Domain.Model
{
    public class MultiPartnerMonitoringOption
    {
        public bool UseMultiPartnerMonitoring { get; set; }
        public long? BasePartnerId { get; set; }
        public IEnumerable<long> MonitoringPartnerIds { get; set; }

        /// <summary>
        /// True when monitoring is on but the id list is null or empty, e.g. enabled with no
        /// partners selected.
        /// </summary>
        public bool IsUsedButNotSelected => UseMultiPartnerMonitoring && (MonitoringPartnerIds?.Any() != true);
    }
}
