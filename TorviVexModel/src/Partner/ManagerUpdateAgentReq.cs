/*
 * Field set for updating an agent. Most fields are wrapped in Emptiable<T>. Employment status and
 * type, the deposit amount, the purchase permission, the personal extra charge pair and the
 * criminal record check status are plain strings or nullable values instead.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class ManagerUpdateAgentReq
    {
        [JsonProperty("partnerId")] public Emptiable<long?> PartnerId { get; set; }

        [JsonProperty("name")] public Emptiable<string> Name { get; set; }

        [JsonProperty("notes")] public Emptiable<string> Notes { get; set; }

        [JsonProperty("joinedAt")] public Emptiable<DateTime?> JoinedAt { get; set; }

        [JsonProperty("leftAt")] public Emptiable<DateTime?> LeftAt { get; set; }

        [JsonProperty("retiredAt")] public Emptiable<DateTime?> RetiredAt { get; set; }

        /// <summary>
        /// A plain string rather than Emptiable, unlike the name and date fields around it.
        /// </summary>
        [JsonProperty("employmentStatus")] public string EmploymentStatus { get; set; }

        [JsonProperty("employmentType")] public string EmploymentType { get; set; }

        [JsonProperty("limitOrderCount")] public Emptiable<int?> LimitOrderCount { get; set; }

        /// <summary>
        /// The amounts here are raw longs, not the MoneyDto used in the response models.
        /// </summary>
        [JsonProperty("performanceDepositAmount")]
        public long? PerformanceDepositAmount { get; set; }

        [JsonProperty("purchasePermissionActivation")]
        public bool? PurchasePermissionActivation { get; set; }

        [JsonProperty("agentPersonalExtraChargeAmount")]
        public long? AgentPersonalExtraChargeAmount { get; set; }
        
        [JsonProperty("agentPersonalExtraChargeActive")]
        public bool? AgentPersonalExtraChargeActive { get; set; }

        [JsonProperty("criminalRecordCheckStatus")]
        public string CriminalRecordCheckStatus { get; set; }
    }
}
