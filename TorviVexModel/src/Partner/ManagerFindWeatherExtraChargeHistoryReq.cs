/*
 * Queries one partner's weather extra charge history from fromDate to toDate, paged by page and
 * size. Every field is nullable.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class ManagerFindWeatherExtraChargeHistoryReq
    {
        [JsonProperty("fromDate")] public DateTime? FromDate { get; set; }

        [JsonProperty("page")] public int? Page { get; set; }

        [JsonProperty("partnerId")] public long? PartnerId { get; set; }

        [JsonProperty("size")] public int? Size { get; set; }

        [JsonProperty("toDate")] public DateTime? ToDate { get; set; }
    }
}
