using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Aggregated delivery and cash figures for one courier. Every value is nullable, so a missing
    /// aggregate is not shown as zero.
    /// </summary>
    public class AgentStats
    {
        public long? AgentId { get; set; }
        public string AgentName { get; set; }
        public string AgentNumber { get; set; }
        public string UserId { get; set; }
        public long? PartnerId { get; set; }
        public string PartnerName { get; set; }
        public AgentStatus? AgentStatus { get; set; }
        public double? McashAmount { get; set; }
        public double? McashSendPendingAmount { get; set; }
        public int? McashSendPendingCount { get; set; }
        public System.DateTime? StartedDutyAt { get; set; }   // 가장 최근에 근무 시작 한 시간
        public double? TotalCardCreditTransfer { get; set; } // 배송 집계 - 카드 결제 (건당)요금
        public double? TotalCash { get; set; }   // 배송 집계 - 현금 결제 (건당)요금
        public double? TotalDistance { get; set; } // 배송 집계 - (건당)거리
        public int? TotalOrderCount { get; set; }
        public int? CurrentOrderCount { get; set; }
        public int? CompletedOrderCount { get; set; }  // 배송 집계 - 도착 지점 수
        public double? TotalProfit { get; set; }  // 배송 집계 - 건당 요금
        public double? TotalWithdrawal { get; set; }  // 배송 집계 - 환전 보낸 합계
        public double? TotalReceiveCashTransfer { get; set; } // 배송 집계 - 현금전송 받은 합계
        public EmploymentStatus? EmploymentStatus { get; set; }
        public Currency? Currency { get; set; }
        /// <summary>
        /// Whole minutes, so any fraction of the average is lost.
        /// </summary>
        public int? AverageDeliveryMinute { get; set; }   // 배송 평균 시간 = 총 배송 시간/ 배송 완료 건수
        public int? AveragePickUpMinute { get; set; }   // 픽업 평균 시간 = 총 픽업 시간/ 픽업 완료 건수
        /// <summary>
        /// Covers only amounts still awaiting branch approval, kept apart from
        /// McashSendPendingAmount.
        /// </summary>
        public double? McashPartnerPendingAmount { get; set; }	// (지사) 승인 대기 보낸 맥캐시 금액	
        public int? McashPartnerPendingCount { get; set; }	// (지사) 승인 대기 보낸 건수 

        public double? TotalAgentPersonalExtraChargeAmount { get; set; }	// 배송 집계 - 개인 추가 할증금
    }
}
