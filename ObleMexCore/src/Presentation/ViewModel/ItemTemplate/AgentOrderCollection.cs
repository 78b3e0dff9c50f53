/*
 * Keeps one observable row per agent, keyed by AgentId, so a bound list can be refreshed in place.
 * Update merges a fresh list of order counts. Rows whose AgentId matches an incoming entry get
 * their Agent replaced. Unmatched entries are appended through the Add overload. Because
 * AgentWithOrderListItem raises change notifications, replacing Agent on an existing row updates
 * the view without removing and re-adding the row.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Presentation.ViewModel.ItemTemplate
{
    public class AgentOrderCollection : ObservableCollection<AgentWithOrderListItem>
    {
        /// <summary>
        /// Builds a new list on every read, in collection order, so changes to the returned list do
        /// not touch the collection.
        /// </summary>
        public List<AgentOrderCount> OrderCounts => this.Select(a => a.Agent).ToList();

        public bool Exists(long? agentId)
        {
            // A null id never matches, even when some row's Agent has no id.
            if (agentId is null)
                return false;
            return this.Any(x => x.Agent?.AgentId == agentId);
        }

        public AgentWithOrderListItem FirstAgentItem(AgentOrderCount agentOrderCount)
        {
            // Returns the first row whose AgentId equals the given one, or null when none match.
            return this.FirstOrDefault(a => a.Agent.AgentId == agentOrderCount?.AgentId);
        }

        /// <summary>
        /// A null list is ignored. Rows absent from the incoming list are kept, so this only adds
        /// or updates and never removes.
        /// </summary>
        public void Update(List<AgentOrderCount> list)
        {
            list?.ForEach(agent =>
            {
                var item = FirstAgentItem(agent);
                if (item != null)
                    item.Agent = agent;
                else
                    Add(agent);
            });
        }

        /// <summary>
        /// When orderList is omitted, the new row's OrderList is null.
        /// </summary>
        public void Add(AgentOrderCount agentOrderCount, List<Order> orderList = default)
        {
            var agentWithOrderListItem = new AgentWithOrderListItem
            {
                Agent = agentOrderCount,
                OrderList = orderList
            };

            Add(agentWithOrderListItem);
        }
    }

    public class AgentWithOrderListItem : ObservableObject
    {
        private AgentOrderCount _agent;
        private List<Order> _orderList;

        public AgentOrderCount Agent
        {
            get => _agent;
            set => SetProperty(ref _agent, value);
        }
        public List<Order> OrderList
        {
            get => _orderList;
            set => SetProperty(ref _orderList, value);
        }
    }
}
