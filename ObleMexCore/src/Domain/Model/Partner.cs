using System;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Branch (partner) record as exchanged with the server.
    /// </summary>
    public class Partner
    {
        public long? Id { get; set; }
        public string Number { get; set; }   // 지사 번호
        public string Name { get; set; }     // 지사명
        public PartnerType? Type { get; set; }
        public Currency? Currency { get; set; }
        public User User { get; set; }
        public Contact Contact { get; set; }
        public Enterprise Enterprise { get; set; }   // 사업자 정보
        public Address Address { get; set; }
        public BankAccount BankAccount { get; set; }   // 정산계좌
        public BankAccount VirtualAccount { get; set; }   // 가상계좌
        public ZoneCode? ZoneCode { get; set; }
        public string Notes { get; set; }
        public bool? IsCertificated { get; set; }   // 지사 인증 여부
        public DateTime? CreatedAt { get; set; }
        public PickupDelayTime PickupDelayAtInMinutes { get; set; }   // 픽업 지연 시간
        public PickupDelayReason? PickupDelayReason { get; set; }   // 픽업 지연 사유
        public bool OrderFilteringEnabled { get; set; }   // 배차 필터링 사용
        public bool? UsePartnerSubmitOrder { get; set; }   // 지사 배송 요청 사용
        public bool? IsStoreCheckEnabled { get; set; }   // 매장 조회 가능
        public bool? IsAiDispatchEnabled { get; set; }   // AI 배차 사용
    }
}
