/*
 * Carries the order number, the partner, agent and store names, and an optional pending amount for
 * this push notification.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.PushNotification
{
    public class EnforcedAssignmentMcashPendingMessage
    {
        public string OrderNumber { get; set; }
        public string PartnerName { get; set; }
        public string AgentName { get; set; }
        public string StoreName { get; set; }
        public long? PendingAmount { get; set; }
    }
}
