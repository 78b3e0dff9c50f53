using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// One payment or cancellation recorded for an order.
    /// </summary>
    public class PaymentHistory
    {
        public long? Id { get; set; }
        public PaymentStatus? PaymentStatus { get; set; }
        public PayMethod? PayMethod { get; set; }
        public double? Amount { get; set; }   // 결제 금액
        public DateTime? CreatedAt { get; set; }   // 결제 일시
        public DateTime? CanceledAt { get; set; }   // 취소 일시
        public CashReceiptInfo CashReceiptInfo { get; set; }   // 현금영수증
        public CreditCardApprovalInfo CreditCardApprovalInfo { get; set; }   // 카드 승인
        public string Notes { get; set; }
        public string ModifiedbyAdminBy { get; set; }   // 관리자 수정
    }
}
