/*
 * Agent assigned to an order. Order.IsSharedOrder compares PartnerId here with the order's
 * MonitoringPartnerId.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class AssignedAgent
    {
        public string Number { get; set; }    // 관리번호
        public Contact Contact { get; set; }
        public long? Id { get; set; }
        public LatLng LatLng { get; set; }
        public string Name { get; set; }
        public long? PartnerId { get; set; }
        public string PartnerName { get; set; }
        public bool? IsFriends { get; set; }  // 친구 에이전트인가?
    }
}
