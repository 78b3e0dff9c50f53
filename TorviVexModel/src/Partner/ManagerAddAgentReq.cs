/*
 * Request body for adding an agent: login credentials, contact details, address, bank account,
 * employment dates and status, vehicle and cargo details, insurance flags and limits. Nearly every
 * value-type field is nullable, so it can go out as null instead of false or 0. Strings and lists
 * are reference types and may also be null. Address and bank account are nested JSON objects
 * written through their own DTOs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorviVex.Model.Partner
{
    public class ManagerAddAgentReq
    {
        [JsonProperty("partnerId")] public long? PartnerId { get; set; }

        [JsonProperty("agentName")] public string AgentName { get; set; }

        [JsonProperty("username")] public string Username { get; set; }

        [JsonProperty("password")] public string Password { get; set; }

        [JsonProperty("phone1")] public string Phone1 { get; set; }

        [JsonProperty("phone2")] public string Phone2 { get; set; }

        [JsonProperty("address")] public AddressDto Address { get; set; }

        [JsonProperty("notes")] public string Notes { get; set; }

        [JsonProperty("email")] public string Email { get; set; }

        [JsonProperty("bankAccount")] public BankAccountDto BankAccount { get; set; }

        /// <summary>
        /// Three optional timestamps. Newtonsoft writes DateTime in ISO 8601 form by default,
        /// unless the serializer settings say otherwise.
        /// </summary>
        [JsonProperty("joinedAt")] public DateTime? JoinedAt { get; set; }

        [JsonProperty("retiredAt")] public DateTime? RetiredAt { get; set; }

        [JsonProperty("leftAt")] public DateTime? LeftAt { get; set; }

        [JsonProperty("employmentType")] public string EmploymentType { get; set; }

        [JsonProperty("employmentStatus")] public string EmploymentStatus { get; set; }

        [JsonProperty("driverLicense")] public string DriverLicense { get; set; }

        [JsonProperty("hasCargoInsurance")] public bool? HasCargoInsurance { get; set; }

        [JsonProperty("hasAccidentInsurance")] public bool? HasAccidentInsurance { get; set; }

        [JsonProperty("hasCreditcardDongle")] public bool? HasCreditcardDongle { get; set; }

        [JsonProperty("vehicleNumber")] public string VehicleNumber { get; set; }

        [JsonProperty("vehicleType")] public string VehicleType { get; set; }

        /// <summary>
        /// With Newtonsoft's defaults a null list is written as null and an empty list as [], so
        /// the two stay distinct on the wire.
        /// </summary>
        [JsonProperty("vehicleExtras")] public List<string> VehicleExtras { get; set; }

        [JsonProperty("handlingCargoTypes")] public List<string> HandlingCargoTypes { get; set; }

        [JsonProperty("mcashWithdrawAllowStatus")]
        public string McashWithdrawAllowStatus { get; set; }

        /// <summary>
        /// Nullable, so null stays distinct from a limit of 0 in the JSON.
        /// </summary>
        [JsonProperty("limitOrderCount")] public int? LimitOrderCount { get; set; }

        /// <summary>
        /// A long rather than an int, so amounts above int's limit of about 2.1 billion fit.
        /// </summary>
        [JsonProperty("performanceDepositAmount")]
        public long? PerformanceDepositAmount { get; set; }
    }
}
