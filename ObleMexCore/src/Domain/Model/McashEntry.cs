using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Single cash ledger line. ReceiverName is derived from EntryType.
    /// </summary>
    public class McashEntry
    {
        public string ReferenceNumber { get; set; }            // 고유번호
        public DateTime? CreatedAt { get; set; }               // 거래일시
        public string Description { get; set; }                // 내용
        public double? Amount { get; set; }                    // 금액
        public McashEntryType? EntryType { get; set; }         // 거래 유형
        public McashMainCategory? MainCategory { get; set; }         // 대분류
        public McashEntryStatus? Status { get; set; }               // 차감 상태
        public string ApplicantName { get; set; }              // 신청자
        public string CorrespondingName { get; set; }          // 차감 대상자
        /// <summary>
        /// DEPOSIT shows the counterpart. Every other type, including a null EntryType, shows the
        /// applicant.
        /// </summary>
        public string ReceiverName
            => EntryType == McashEntryType.DEPOSIT
                ? CorrespondingName
                : ApplicantName;                  // 수취인
        public DateTime? TransactionCompletedAt { get; set; }  // 거래 완료 일시
        public string RequesterUsername { get; set; }          // 예약 건 생성자의 username (에이전트, 지사, 운영자 username)
    }
}
