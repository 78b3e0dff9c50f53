/*
 * Request body for creating an operator: credentials, name, contact details, address, bank
 * account, employment dates and status, and four optional feature switches. Value-type fields are
 * nullable, so each can go out as null instead of a default.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class ManagerAddOperatorReq
    {
        [JsonProperty("address")] public AddressDto Address { get; set; }

        [JsonProperty("bankAccount")] public BankAccountDto BankAccount { get; set; }

        [JsonProperty("email")] public string Email { get; set; }

        [JsonProperty("employmentStatus")] public string EmploymentStatus { get; set; }

        [JsonProperty("joinedAt")] public DateTime? JoinedAt { get; set; }

        [JsonProperty("leftAt")] public DateTime? LeftAt { get; set; }

        [JsonProperty("name")] public string Name { get; set; }

        [JsonProperty("notes")] public string Notes { get; set; }

        /// <summary>
        /// A nullable long under the same partnerId key used in the agent request.
        /// </summary>
        [JsonProperty("partnerId")] public long? PartnerId { get; set; }

        [JsonProperty("password")] public string Password { get; set; }

        [JsonProperty("phone1")] public string Phone1 { get; set; }

        [JsonProperty("phone2")] public string Phone2 { get; set; }

        [JsonProperty("retiredAt")] public DateTime? RetiredAt { get; set; }

        [JsonProperty("username")] public string Username { get; set; }

        /// <summary>
        /// All four use* switches are bool?, so each can be true, false or null independently of
        /// the others.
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
