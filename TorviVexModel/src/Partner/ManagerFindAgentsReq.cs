/*
 * Search criteria for listing agents, paged by page and size. Most text and id criteria are typed
 * Emptiable<...>, while employmentStatus, status, vehicleTypes, page and size use plain types.
 * Emptiable comes from the TorviVex.Model.Order namespace imported above.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TorviVex.Model.Order;

namespace TorviVex.Model.Partner
{
    public class ManagerFindAgentsReq
    {
        /// <summary>
        /// Id criteria wrap long? rather than long, so the inner value can itself be null.
        /// </summary>
        [JsonProperty("agentId")] public Emptiable<long?> AgentId { get; set; }

        [JsonProperty("agentName")] public Emptiable<string> AgentName { get; set; }

        [JsonProperty("agentNumber")] public Emptiable<string> AgentNumber { get; set; }

        [JsonProperty("agentPhone")] public Emptiable<string> AgentPhone { get; set; }

        [JsonProperty("barcode")] public Emptiable<string> Barcode { get; set; }

        [JsonProperty("destDong")] public Emptiable<string> DestDong { get; set; }

        [JsonProperty("employmentStatus")] public string EmploymentStatus { get; set; }

        [JsonProperty("locatedDong")] public Emptiable<string> LocatedDong { get; set; }

        [JsonProperty("originDong")] public Emptiable<string> OriginDong { get; set; }

        [JsonProperty("page")] public int? Page { get; set; }

        [JsonProperty("partnerId")] public Emptiable<long?> PartnerId { get; set; }

        [JsonProperty("size")] public int? Size { get; set; }

        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("username")] public Emptiable<string> Username { get; set; }

        /// <summary>
        /// vehicleTypes takes a list, so several vehicle types can be sent in one request.
        /// </summary>
        [JsonProperty("vehicleTypes")] public List<string> VehicleTypes { get; set; }
        /// <summary>
        /// A nested option object under key multiPartnerMonitoringOption. The operator, agent-stats
        /// and partner-stats requests carry it as well.
        /// </summary>
        [JsonProperty("multiPartnerMonitoringOption")] public MultiPartnerMonitoringOptionDto MultiPartnerMonitoringOption { get; set; }
    }
}
