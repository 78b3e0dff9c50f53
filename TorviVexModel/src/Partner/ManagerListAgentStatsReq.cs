/*
 * Filters agent statistics by agent, partner and status criteria over a startDate to endDate span.
 * It also carries paging and an optional multi-partner monitoring option.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TorviVex.Model.Order;

namespace TorviVex.Model.Partner
{
    public class ManagerListAgentStatsReq
    {
        [JsonProperty("agentName")] public Emptiable<string> AgentName { get; set; }

        [JsonProperty("agentNumber")] public Emptiable<string> AgentNumber { get; set; }

        [JsonProperty("agentStatus")] public string AgentStatus { get; set; }

        /// <summary>
        /// employmentStatuses is a list, so several statuses can be requested at once. agentStatus
        /// and vehicleType each take a single string.
        /// </summary>
        [JsonProperty("employmentStatuses")] public List<string> EmploymentStatuses { get; set; }

        [JsonProperty("endDate")] public DateTime? EndDate { get; set; }

        /// <summary>
        /// Nullable, so the includeDeleted key can carry null as well as true or false.
        /// </summary>
        [JsonProperty("includeDeleted")] public bool? IncludeDeleted { get; set; }

        [JsonProperty("page")] public int? Page { get; set; }

        [JsonProperty("partnerId")] public Emptiable<long?> PartnerId { get; set; }

        [JsonProperty("partnerName")] public Emptiable<string> PartnerName { get; set; }

        [JsonProperty("size")] public int? Size { get; set; }

        [JsonProperty("startDate")] public DateTime? StartDate { get; set; }

        [JsonProperty("username")] public Emptiable<string> Username { get; set; }

        [JsonProperty("vehicleType")] public string VehicleType { get; set; }

        [JsonProperty("multiPartnerMonitoringOption")] public MultiPartnerMonitoringOptionDto MultiPartnerMonitoringOption { get; set; }
    }
}
