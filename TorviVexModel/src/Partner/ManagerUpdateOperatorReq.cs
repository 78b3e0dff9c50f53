/*
 * Field set for updating an operator. Identity, contact, account, employment date, partner link
 * and credential fields are wrapped in Emptiable<T>. Employment status is a plain string and the
 * four feature switches are nullable bools. The operator id is held on the object but is not part
 * of its JSON.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdateOperatorReq
    {
        /// <summary>
        /// JsonIgnore keeps this id out of both serialization and deserialization, so it never
        /// appears in the JSON body.
        /// </summary>
        [JsonIgnore] public long? OperatorId { get; set; }

        [JsonProperty("address")] public Emptiable<AddressDto> Address { get; set; }

        [JsonProperty("bankAccount")] public Emptiable<BankAccountDto> BankAccount { get; set; }

        [JsonProperty("email")] public Emptiable<string> Email { get; set; }

        /// <summary>
        /// A plain string rather than Emptiable, as in ManagerUpdateAgentReq.
        /// </summary>
        [JsonProperty("employmentStatus")] public string EmploymentStatus { get; set; }

        [JsonProperty("joinedAt")] public Emptiable<DateTime?> JoinedAt { get; set; }

        [JsonProperty("leftAt")] public Emptiable<DateTime?> LeftAt { get; set; }

        [JsonProperty("name")] public Emptiable<string> Name { get; set; }

        [JsonProperty("notes")] public Emptiable<string> Notes { get; set; }

        [JsonProperty("partnerId")] public Emptiable<long?> PartnerId { get; set; }

        [JsonProperty("password")] public Emptiable<string> Password { get; set; }

        [JsonProperty("phone1")] public Emptiable<string> Phone1 { get; set; }

        [JsonProperty("phone2")] public Emptiable<string> Phone2 { get; set; }

        [JsonProperty("retiredAt")] public Emptiable<DateTime?> RetiredAt { get; set; }

        [JsonProperty("username")] public Emptiable<string> Username { get; set; }

        /// <summary>
        /// These four use* switches use the same keys as the matching switches on OperatorDto.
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
