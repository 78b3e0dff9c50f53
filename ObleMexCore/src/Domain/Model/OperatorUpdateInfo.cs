/*
 * Fields for updating an operator: contact details, address and bank account, employment dates and
 * status, username and password, and flags for multi-partner monitoring, store management, partner
 * order submission and partner-to-agent notices. The ids, dates, status and flags are all
 * nullable, so any of them left unassigned stays null instead of taking a zero, false or enum
 * default.
 */
using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class OperatorUpdateInfo
    {
        public Address Address { get; set; }
        public BankAccount BankAccount { get; set; }
        public string Email { get; set; }
        public EmploymentStatus? EmploymentStatus { get; set; }
        public DateTime? JoinedAt { get; set; }
        public DateTime? LeftAt { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public long? PartnerId { get; set; }
        public string Password { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public DateTime? RetiredAt { get; set; }
        public string Username { get; set; }
        public long? OperatorId { get; set; }
        public bool? UseMultiPartnerMonitoring { get; set; }
        public bool? UseStoreManagement { get; set; }
        public bool? UsePartnerSubmitOrder { get; set; }
        public bool? UsePartnerToAgentNotice { get; set; }
    }
}
