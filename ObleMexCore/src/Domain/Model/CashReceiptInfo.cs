/*
 * Approval date and number of a cash receipt, with its payment relay type.
 */
using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class CashReceiptInfo
    {
        public DateTime? ApprovalDate { get; set; }
        public string ApprovalNumber { get; set; }
        public PaymentRelayType? PaymentRelayType { get; set; }
    }
}
