/*
 * Paged order list query for an optional partner over a required start-to-end date range, limited
 * to the given statuses.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class OrderListFilterByPartner
    {
        public long? PartnerId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<OrderStatus> Statuses { get; set; }
        public int Page { get; set; }
        public int Size { get; set; }
    }
}
