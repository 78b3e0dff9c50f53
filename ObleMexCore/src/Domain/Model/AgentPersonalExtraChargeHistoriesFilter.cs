/*
 * Query parameters for paging an agent's personal extra charge history between two required dates,
 * optionally narrowed by partner and cargo owner name.
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    public class AgentPersonalExtraChargeHistoriesFilter
    {
        public long? PartnerId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Page { get; set; }
        public int Size { get; set; }
        public string CargoOwnerName { get; set; }
    }
}
