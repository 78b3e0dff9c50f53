/*
 * Partner statistics query: optional date range, partner id, name, number or username, nullable
 * paging, and the shared multi-partner monitoring option.
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    public class PartnerStatsFilter
    {
        public DateTime? EndDate { get; set; }
        public int? Page { get; set; }
        public long? PartnerId { get; set; }
        public string PartnerName { get; set; }
        public string PartnerNumber { get; set; }
        public int? Size { get; set; }
        public DateTime? StartDate { get; set; }
        public string Username { get; set; }
        public MultiPartnerMonitoringOption MultiPartnerMonitoringOption { get; set; }
    }
}
