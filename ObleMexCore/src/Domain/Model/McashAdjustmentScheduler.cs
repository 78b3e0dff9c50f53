using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// 관리 수수료 차감 일정
    /// </summary>
    public class McashAdjustmentScheduler
    {
        /// <summary>
        /// PerAmount is the total split evenly, e.g. 90000 over 3 installments gives 30000 each. A
        /// zero installment count yields 0 instead of a division error.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 신청 요청가
        /// </summary>
        public McashAdjustmentApplicant SenderInfo { get; set; }

        /// <summary>
        /// 신청 대상자
        /// </summary>
        public McashAdjustmentApplicant ReceiverInfo { get; set; }

        /// <summary>
        /// 일반 차감, 일반 입금
        /// </summary>
        public McashEntryType AdjustmentType { get; set; }

        /// <summary>
        /// 조정 상태
        /// </summary>
        public McashAdjustmentStatus SchedulerStatus { get; set; }

        /// <summary>
        /// 제목
        /// </summary>
        public string SchedulerTitle { get; set; }

        /// <summary>
        /// 설명
        /// </summary>
        public string SchedulerDescription { get; set; }

        /// <summary>
        /// 대분류
        /// </summary>
        public McashMainCategory MainCategory { get; set; }

        /// <summary>
        /// 소분류
        /// </summary>
        public string SubCategory { get; set; }

        /// <summary>
        /// 차감 총액
        /// </summary>
        public double TotalAdjustmentAmount { get; set; }

        /// <summary>
        /// 남은 차감 금액: 총 금액 - (해당 스케줄러 하에 cash_entry 중 차감건 at_db 금액)
        /// </summary>
        public double RemainingAdjustmentAmount { get; set; }

        /// <summary>
        /// 차감 분할 횟수
        /// </summary>
        public int InstallmentCount { get; set; }

        /// <summary>
        /// 정상 처리된 횟수
        /// </summary>
        public int ExecutionCount { get; set; }

        /// <summary>
        /// 대기 중인 횟수: 총 횟수 - 정상 처리된 횟수
        /// </summary>
        public int PendingCount { get; set; }

        /// <summary>
        /// 입금 시작일
        /// </summary>
        public DateTime StartedAt { get; set; }

        /// <summary>
        /// 월별 개월수
        /// </summary>
        public string[] MonthlyInterval { get; set; }

        /// <summary>
        /// 주별 주차
        /// </summary>
        public string[] WeeklyInterval { get; set; }

        /// <summary>
        /// 최초 차감 일시
        /// </summary>
        public DateTime? FirstExecutionDate { get; set; }

        /// <summary>
        /// 다음 차감일시
        /// </summary>
        public DateTime? NextExecutionDate { get; set; }

        /// <summary>
        /// 최종 차감일시
        /// </summary>
        public DateTime? LastExecutionDate { get; set; }

        /// <summary>
        /// 요청 확인일
        /// </summary>
        public DateTime? AcceptanceExpiredAt { get; set; }

        /// <summary>
        /// 생성자(요청자 or 직원)
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// 생성일
        /// </summary>
        public DateTime CreatedAt { get; set; }


        /// <summary>
        /// 회당 조정 금액
        /// </summary>
        public double PerAmount => InstallmentCount != 0 ? TotalAdjustmentAmount / InstallmentCount : 0d;
    }
}
