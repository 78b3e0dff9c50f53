/*
 * Filter and paging criteria for an overload request list: a date range, a status list, store and
 * agent name filters, and an optional page and size. No JsonProperty names are set here.
 */
using System;
using System.Collections.Generic;

namespace TorviVex.Model.Overload
{
    public class FindOverloadRequestListReq
    {
        /// <summary>
        /// StartDate and EndDate are not nullable, so an unset date is DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<string> Statuses { get; set; }
        public string StoreName { get; set; }
        public string AgentName { get; set; }
        public int? Page { get; set; }
        public int? Size { get; set; }
    }
}
