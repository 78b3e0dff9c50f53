/*
 * Field set for updating a partner, covering address, bank account, business registration details,
 * enterprise name, contact, credentials and website. Every body field is Emptiable<T> except
 * enterpriseType, which is a plain string. The partner id is held on the object but excluded from
 * the JSON.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdatePartnerReq
    {
        /// <summary>
        /// JsonIgnore keeps this id out of the JSON body in both directions.
        /// </summary>
        [JsonIgnore] public long? PartnerId { get; set; }

        [JsonProperty("address")] public Emptiable<AddressDto> Address { get; set; }

        [JsonProperty("bankAccount")] public Emptiable<BankAccountDto> BankAccount { get; set; }

        [JsonProperty("businessCondition")] public Emptiable<string> BusinessCondition { get; set; }

        [JsonProperty("businessNumber")] public Emptiable<string> BusinessNumber { get; set; }

        [JsonProperty("businessType")] public Emptiable<string> BusinessType { get; set; }

        [JsonProperty("ceoName")] public Emptiable<string> CeoName { get; set; }

        [JsonProperty("email")] public Emptiable<string> Email { get; set; }

        [JsonProperty("enterpriseName")] public Emptiable<string> EnterpriseName { get; set; }

        /// <summary>
        /// The only body field that is not wrapped in Emptiable.
        /// </summary>
        [JsonProperty("enterpriseType")] public string EnterpriseType { get; set; }

        [JsonProperty("kiccTid")] public Emptiable<string> KiccTid { get; set; }

        [JsonProperty("name")] public Emptiable<string> Name { get; set; }

        [JsonProperty("notes")] public Emptiable<string> Notes { get; set; }

        [JsonProperty("partnerName")] public Emptiable<string> PartnerName { get; set; }

        [JsonProperty("password")] public Emptiable<string> Password { get; set; }

        [JsonProperty("phone1")] public Emptiable<string> Phone1 { get; set; }

        [JsonProperty("phone2")] public Emptiable<string> Phone2 { get; set; }

        [JsonProperty("username")] public Emptiable<string> Username { get; set; }

        [JsonProperty("website")] public Emptiable<string> Website { get; set; }
    }
}
