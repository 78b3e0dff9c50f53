/*
 * One Mcash transfer between a named sender and receiver, with amount, time and reference number,
 * optionally linked to an order by id and number.
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    public class McashTransfer
    {
        public double? Amount { get; set; }
        public DateTime? CreatedAt { get; set; }
        public string Description { get; set; }
        public long? OrderId { get; set; }
        public string OrderNumber { get; set; }
        public string ReceiverName { get; set; }
        public string SenderName { get; set; }
        public string ReferenceNumber { get; set; }
    }
}
