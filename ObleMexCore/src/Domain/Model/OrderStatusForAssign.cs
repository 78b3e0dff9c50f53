/*
 * Assignment check for an order: assigned agent, whether agent and partner have enough Mcash,
 * pending flags, and an always-set unshared store flag.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class OrderStatusForAssign
    {
        public long? AssignedAgentId { get; set; }
        public string AssignedAgentName { get; set; }
        public bool? EnoughAgentMcash { get; set; }
        public bool? EnoughPartnerMcash { get; set; }
        public OrderStatus? OrderStatus { get; set; } 
        public bool? PartnerHasPending { get; set; }
        public bool? RequestAgentHasPending { get; set; }
        public bool UnsharedStoreByAgent { get; set; }
    }
}
