/*
 * Fields for updating a partner keyed by PartnerId: business registration details, CEO and
 * enterprise data, contact and website, address, bank account, username and password, and the
 * KiccTid value. PartnerId and EnterpriseType are nullable, so an unassigned one stays null rather
 * than defaulting to zero or an enum value.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class PartnerUpdateInfo
    {
        public Address Address { get; set; }
        public BankAccount BankAccount { get; set; }
        public string BusinessCondition { get; set; }
        public string BusinessNumber { get; set; }
        public string BusinessType { get; set; }
        public string CeoName { get; set; }
        public string Email { get; set; }
        public string EnterpriseName { get; set; }
        public EnterpriseType? EnterpriseType { get; set; }
        public string KiccTid { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public long? PartnerId { get; set; }
        public string PartnerName { get; set; }
        public string Password { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Username { get; set; }
        public string Website { get; set; }
    }
}
