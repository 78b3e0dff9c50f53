/*
 * Partner as the server returns it: address, bank, contact and enterprise sub-objects, timestamps,
 * the mcash balance, identifiers, pickup delay state, the linked user, a virtual account, a zone
 * code and several feature flags.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class PartnerDto
    {
        [JsonProperty("address")] public AddressDto Address { get; set; }

        [JsonProperty("bankAccount")] public BankAccountDto BankAccount { get; set; }

        [JsonProperty("contact")] public ContactDto Contact { get; set; }

        [JsonProperty("createdAt")] public DateTime? CreatedAt { get; set; }

        [JsonProperty("deletedAt")] public DateTime? DeletedAt { get; set; }

        [JsonProperty("enterprise")] public EnterpriseDto Enterprise { get; set; }

        [JsonProperty("id")] public long? Id { get; set; }

        [JsonProperty("isCertificated")] public bool? IsCertificated { get; set; }

        [JsonProperty("mcashAmount")] public MoneyDto McashAmount { get; set; }

        [JsonProperty("notes")] public string Notes { get; set; }

        [JsonProperty("partnerName")] public string PartnerName { get; set; }

        [JsonProperty("partnerNumber")] public string PartnerNumber { get; set; }

        [JsonProperty("partnerType")] public string PartnerType { get; set; }

        /// <summary>
        /// The pickup delay comes both as a timestamp and as a minute count, each from its own key,
        /// and nothing here keeps the two in step.
        /// </summary>
        [JsonProperty("pickupDelayAt")] public DateTime? PickupDelayAt { get; set; }

        [JsonProperty("pickupDelayAtInMinutes")]
        public int? PickupDelayAtInMinutes { get; set; }

        [JsonProperty("pickupDelayReason")] public string PickupDelayReason { get; set; }

        [JsonProperty("user")] public RalnolinUserDto User { get; set; }

        /// <summary>
        /// The virtual account is carried both as a BankAccountDto and as a bare number string.
        /// </summary>
        [JsonProperty("virtualAccount")] public BankAccountDto VirtualAccount { get; set; }

        [JsonProperty("virtualAccountNumber")] public string VirtualAccountNumber { get; set; }

        [JsonProperty("zoneCode")] public string ZoneCode { get; set; }

        /// <summary>
        /// Not nullable, unlike the other flags, so a missing key reads as false instead of null.
        /// </summary>
        [JsonProperty("orderFilteringEnabled")]
        public bool OrderFilteringEnabled { get; set; }
        
        /// <summary>
        /// Uses the same key as the switch on OperatorDto, but here it sits on the partner.
        /// </summary>
        [JsonProperty("usePartnerSubmitOrder")]
        public bool? UsePartnerSubmitOrder { get; set; }

        [JsonProperty("isStoreCheckEnabled")]
        public bool? IsStoreCheckEnabled { get; set; }
        
        [JsonProperty("isAiDispatchEnabled")]
        public bool? IsAiDispatchEnabled { get; set; }
    }
}
