/*
 * Builds the orders and agent for an assignment from a loosely typed selection: either a sequence
 * in which every element is an Order, or a single Order. Anything else, including a mixed
 * sequence, leaves Orders null.
 */
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel.ItemTemplate;

namespace ObleMex.Core.Presentation.Model
{
    public class MultiOrdersAssignmentInfo
    {
        public IEnumerable<Order>? Orders { get; set; }

        public AgentWithOrderListItem? Agent { get; set; }

        public MultiOrdersAssignmentInfo(object orderData, AgentWithOrderListItem? agent)
        {
            Agent = agent;

            if (orderData is IEnumerable<object> orderList)
            {
                // An empty sequence passes this check and gives empty Orders. The Select is
                // deferred, so Orders re-reads the passed sequence each time it is enumerated.
                if (orderList.All(o => o is Order))
                {
                    Orders = orderList
                    .Select(e => e as Order);
                }
            }
            else if (orderData is Order order)
            {
                Orders = new List<Order> { order };
            }
        }
    }
}
