using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Per-courier order counts, split into own and shared assignments and pickups.
    /// </summary>
    public class AgentOrderCount
    {
        public long? AgentId { get; set; }
        public long? Assigned { get; set; }
        public long? SharedAssigned { get; set; }
        public long? SharedPickedup { get; set; }
        public Contact Contact { get; set; }
        public LatLng LatLng { get; set; }
        public AgentOrderStatus? OrderStatus { get; set; }    // 주문이 할당되어 있으면 할당 Status, 주문 할당 없으면 기존 Status
        /// <summary>
        /// True when the courier belongs to a different branch from the one that placed the order.
        /// </summary>
        public bool OtherPartnerAgent { get; set; }   // 현재 주문한 지사과 다른 지사 에이전트 인지
        public long? Pickedup { get; set; }
        public Partner Partner { get; set; }
        public AgentStatus? Status { get; set; }
        public bool? HasDirectDelivery { get; set; }    // 직행배송 가능
        public bool? HasRalvavioExpressDelivery { get; set; }   // 익스프레스 배송 가능
        public bool HasRalnolinOrder { get; set; }
        public bool HasOptionalOrder { get; set; }
        public bool HasKnowkOrder { get; set; }
        public DisplayDeliveryType? DeliveryType { get; set; } // 배송 타입
    }
}
