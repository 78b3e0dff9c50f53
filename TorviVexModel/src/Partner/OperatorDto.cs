/*
 * Operator as the server returns it: address, bank account and contact sub-objects, timestamps for
 * creation, joining, leaving, retirement and deletion, a nested PartnerDto, a linked user and four
 * feature switches. Every scalar is nullable, so any key left out of the JSON reads as null.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class OperatorDto
    {
        [JsonProperty("address")] public AddressDto Address { get; set; }

        [JsonProperty("bankAccount")] public BankAccountDto BankAccount { get; set; }

        [JsonProperty("contact")] public ContactDto Contact { get; set; }

        [JsonProperty("createdAt")] public DateTime? CreatedAt { get; set; }

        [JsonProperty("deletedAt")] public DateTime? DeletedAt { get; set; }

        [JsonProperty("employmentStatus")] public string EmploymentStatus { get; set; }

        [JsonProperty("id")] public long? Id { get; set; }

        /// <summary>
        /// A nullable bool, so null means the key was absent, not false.
        /// </summary>
        [JsonProperty("isCertificated")] public bool? IsCertificated { get; set; }

        [JsonProperty("joinedAt")] public DateTime? JoinedAt { get; set; }

        [JsonProperty("leftAt")] public DateTime? LeftAt { get; set; }

        [JsonProperty("notes")] public string Notes { get; set; }

        [JsonProperty("operatorNumber")] public string OperatorNumber { get; set; }

        [JsonProperty("partner")] public PartnerDto Partner { get; set; }

        [JsonProperty("retiredAt")] public DateTime? RetiredAt { get; set; }

        [JsonProperty("user")] public RalnolinUserDto User { get; set; }

        /// <summary>
        /// These four use* keys are the same ones that ManagerUpdateOperatorReq sends.
        /// </summary>
        [JsonProperty("useMultiPartnerMonitoring")]
        public bool? UseMultiPartnerMonitoring { get; set; }

        [JsonProperty("useStoreManagement")] public bool? UseStoreManagement { get; set; }

        [JsonProperty("usePartnerSubmitOrder")]
        public bool? UsePartnerSubmitOrder { get; set; }

        [JsonProperty("usePartnerToAgentNotice")]
        public bool? UsePartnerToAgentNotice { get; set; }
    }
}
