/*
 * Card payment approval: date and number, plus card company and card number.
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    public class CreditCardApprovalInfo
    {
        public DateTime? ApprovalDate { get; set; }
        public string ApprovalNumber { get; set; }
        public string CardCompany { get; set; }
        public string CardNumber { get; set; }
    }
}
