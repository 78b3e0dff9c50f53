using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Aggregated settlement figures for one branch over the searched period.
    /// </summary>
    public class PartnerStats
    {
        public long? PartnerId { get; set; }
        public string PartnerName { get; set; }
        public long? UserId { get; set; }
        public string Username { get; set; }
        public Currency? Currency { get; set; }
        public int? TotalCompleteCount { get; set; }   // 완료 건수
        public int? TotalMonitoringCount { get; set; }   // 감시 건수
        public int? TotalMonitoringCanceledCount { get; set; }   // 감시 취소 건수
        public int? TotalManagementCount { get; set; }   // 관리 건수
        public int? TotalManagementCanceledCount { get; set; }   // 관리 취소 건수
        public double? TotalAccountingAmount { get; set; }   // 정산 금액
        public double? TotalProfit { get; set; }   // 수익
        public double? TotalMonitoringFee { get; set; }   // 감시 수수료
        public double? TotalSalesFee { get; set; }   // 영업 수수료
        public double? TotalManagementFee { get; set; }   // 관리 수수료
        public double? TotalCanceledAmount { get; set; }   // 취소 금액
        public double? TotalAgentFee { get; set; }   // 에이전트 요금
        public double? TotalWithdrawal { get; set; }   // 환전 합계
        public double? McashAmount { get; set; }
        public double? PendingAmount { get; set; }   // 승인 대기 금액
        public int? PendingCount { get; set; }   // 승인 대기 건수
        public double? TotalAgentPersonalExtraChargeAmount { get; set; }   // 개인 추가 할증금
    }
}
