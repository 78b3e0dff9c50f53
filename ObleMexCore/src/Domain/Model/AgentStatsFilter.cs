/*
 * Plain settable conditions for courier statistics, with no behaviour. The date range is two
 * independent nullable values, and nothing here checks that StartDate comes before EndDate.
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Courier statistics search over a date range.
    /// </summary>
    public class AgentStatsFilter
    {
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Username { get; set; }
        public string AgentName { get; set; }
        public string AgentNumber { get; set; }
        public string PartnerName { get; set; }
        public bool? IncludeDeleted { get; set; }   // 삭제된 에이전트 포함
        public long? PartnerId { get; set; }
        /// <summary>
        /// The paging pair; both may be null.
        /// </summary>
        public int? Page { get; set; }
        public int? Size { get; set; }
        public MultiPartnerMonitoringOption MultiPartnerMonitoringOption { get; set; }
    }
}
