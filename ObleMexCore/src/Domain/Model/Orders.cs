/*
 * Page of orders with an order count summary and optional item and page totals.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class Orders
    {
        public OrderCount OrderCount { get; set; }
        public IEnumerable<Order> Items { get; set; }
        public long? TotalItems { get; set; }
        public int? TotalPages { get; set; }
    }
}
