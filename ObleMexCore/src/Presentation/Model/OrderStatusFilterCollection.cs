/*
 * Keeps one checkable filter entry per order status, together with the number of orders in that
 * status. Entries are added with a status, count, enabled and checked state. Counts and checked
 * flags are later updated by status, and CheckedStatuses yields the statuses of the checked
 * entries.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Presentation.Model
{
    public class OrderStatusFilter : ObservableObject
    {
        public OrderStatus Status { get; set; }
        private long _count;
        /// <summary>
        /// Only Count raises change notifications, so the shown number updates while Status stays
        /// as set at creation.
        /// </summary>
        public long Count { get => _count; set => SetProperty(ref _count, value); }
    }

    public class OrderStatusFilterCollection : CheckItemCollection<OrderStatusFilter>
    {
        public IEnumerable<OrderStatus> CheckedStatuses => CheckedItems.Select(x => x.Status);

        /// <summary>
        /// New filters start enabled and checked with a count of 0 unless the caller says
        /// otherwise.
        /// </summary>
        public void Add(OrderStatus status, long count = 0, bool enabled = true, bool @checked = true)
        {
            OrderStatusFilter newItem = new OrderStatusFilter
            {
                Status = status,
                Count = count
            };

            Add(new CheckItem<OrderStatusFilter>(
                item: newItem,
                enabled: enabled,
                @checked: @checked
            ));
        }

        public void ClearAllCounts()
        {
            foreach (var filter in this)
            {
                filter.Item.Count = 0;
            }
        }

        public void SetOrderCount(OrderStatus status, long? count)
        {
            foreach (var filter in this.Where(x => x.Item.Status == status).Select(x => x.Item))
            {
                // A null count is stored as 0; every entry with the matching status is updated,
                // and a status with no entry is ignored.
                filter.Count = count ?? 0;
            }
        }

        public void SetOrderStatusChecked(OrderStatus status, bool @checked)
        {
            foreach (var filter in this.Where(x => x.Item.Status == status))
            {
                filter.IsChecked = @checked;
            }
        }
    }
}
