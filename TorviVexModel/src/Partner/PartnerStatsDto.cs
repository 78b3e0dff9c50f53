/*
 * Per-partner statistics row. It identifies the partner and a user by id and name, and holds the
 * mcash balance, pending amount and count, and totals for accounting, several kinds of fees,
 * cancellations, profit, withdrawals and personal extra charges. Money values are MoneyDto and
 * counts are nullable ints.
 */
using Newtonsoft.Json;
using TorviVex.Model.Partner;

namespace TorviVex.Model.Partner
{
    public class PartnerStatsDto
    {
        [JsonProperty("mcashAmount")] public MoneyDto McashAmount { get; set; }

        [JsonProperty("partnerId")] public long? PartnerId { get; set; }

        [JsonProperty("partnerName")] public string PartnerName { get; set; }

        [JsonProperty("pendingAmount")] public MoneyDto PendingAmount { get; set; }

        /// <summary>
        /// Counts are int?, so a count missing from the JSON is null, which is distinct from a
        /// reported 0.
        /// </summary>
        [JsonProperty("pendingCount")] public int? PendingCount { get; set; }

        [JsonProperty("totalAccountingAmount")]
        public MoneyDto TotalAccountingAmount { get; set; }

        [JsonProperty("totalAgentFee")] public MoneyDto TotalAgentFee { get; set; }

        [JsonProperty("totalCanceledAmount")] public MoneyDto TotalCanceledAmount { get; set; }

        [JsonProperty("totalCompleteCount")] public int? TotalCompleteCount { get; set; }

        /// <summary>
        /// Management and monitoring each report a total count, a canceled count and a fee.
        /// </summary>
        [JsonProperty("totalManagementCanceledCount")]
        public int? TotalManagementCanceledCount { get; set; }

        [JsonProperty("totalManagementCount")] public int? TotalManagementCount { get; set; }

        [JsonProperty("totalManagementFee")] public MoneyDto TotalManagementFee { get; set; }

        [JsonProperty("totalMonitoringCanceledCount")]
        public int? TotalMonitoringCanceledCount { get; set; }

        [JsonProperty("totalMonitoringCount")] public int? TotalMonitoringCount { get; set; }

        [JsonProperty("totalMonitoringFee")] public MoneyDto TotalMonitoringFee { get; set; }

        /// <summary>
        /// Profit arrives as its own value, and nothing here derives it from the other totals.
        /// </summary>
        [JsonProperty("totalProfit")] public MoneyDto TotalProfit { get; set; }

        [JsonProperty("totalSalesFee")] public MoneyDto TotalSalesFee { get; set; }

        [JsonProperty("totalWithdrawal")] public MoneyDto TotalWithdrawal { get; set; }

        [JsonProperty("userId")] public long? UserId { get; set; }

        [JsonProperty("username")] public string Username { get; set; }

        /// <summary>
        /// Held as MoneyDto like the other money totals, while ManagerUpdateAgentReq sends the
        /// amount as a raw long.
        /// </summary>
        [JsonProperty("totalAgentPersonalExtraChargeAmount")]
        public MoneyDto TotalAgentPersonalExtraChargeAmount { get; set; }
    }
}
