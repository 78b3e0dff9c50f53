/*
 * Overload request search over a required date range, optionally narrowed by statuses, store name
 * and agent name, with nullable paging.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class OverloadRequestFilter
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<OverloadRequestStatus> Statuses { get; set; }
        public string StoreName { get; set; }
        public string AgentName { get; set; }
        public int? Page { get; set; }
        public int? Size { get; set; }
    }
}
