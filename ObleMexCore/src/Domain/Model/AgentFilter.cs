/*
 * Plain settable search conditions with no behaviour of their own. Callers fill only the members
 * they want to filter on.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Courier search; a null member adds no condition.
    /// </summary>
    public class AgentFilter
    {
        public EmploymentStatus? EmploymentStatus { get; set; }
        public long? PartnerId { get; set; }
        public string Username { get; set; }
        public string AgentName { get; set; }
        public string AgentNumber { get; set; }
        public string AgentPhone { get; set; }
        /// <summary>
        /// The paging pair, nullable like the rest, so a search may leave paging unset.
        /// </summary>
        public int? Page { get; set; }
        public int? Size { get; set; }
        public MultiPartnerMonitoringOption MultiPartnerMonitoringOption { get; set; }
    }
}
