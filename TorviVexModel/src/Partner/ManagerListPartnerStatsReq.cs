/*
 * Filters partner statistics by partner id, name, number and username over a date span. It also
 * carries paging and a multi-partner monitoring option.
 */
using Newtonsoft.Json;
using System;
using TorviVex.Model.Order;

namespace TorviVex.Model.Partner
{
    public class ManagerListPartnerStatsReq
    {
        /// <summary>
        /// Both dates are DateTime?, so either end of the range may be sent as null.
        /// </summary>
        [JsonProperty("endDate")] public DateTime? EndDate { get; set; }

        [JsonProperty("page")] public int? Page { get; set; }

        [JsonProperty("partnerId")] public Emptiable<long?> PartnerId { get; set; }

        [JsonProperty("partnerName")] public Emptiable<string> PartnerName { get; set; }

        [JsonProperty("partnerNumber")] public Emptiable<string> PartnerNumber { get; set; }

        [JsonProperty("size")] public int? Size { get; set; }

        [JsonProperty("startDate")] public DateTime? StartDate { get; set; }

        [JsonProperty("username")] public Emptiable<string> Username { get; set; }

        [JsonProperty("multiPartnerMonitoringOption")] public MultiPartnerMonitoringOptionDto MultiPartnerMonitoringOption { get; set; }
    }
}
