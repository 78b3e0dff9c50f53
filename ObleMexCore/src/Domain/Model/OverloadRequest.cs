/*
 * An overload request tied to an order, with agent, store, overload fee, status, creation time and
 * decision reason; OverloadRequestDetail extends it with photos.
 */
using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class OverloadRequest
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public string OrderNumber { get; set; }
        public string StoreName { get; set; }
        public string AgentPhone { get; set; }
        public string AgentName { get; set; }
        public double OverloadFee { get; set; }
        public OverloadRequestStatus Status { get; set; }
        public DateTime CreatedAt { get; set; }
        public string DecisionReason { get; set; }
    }
}
