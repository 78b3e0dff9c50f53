using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// One row of the store list. PartnerId and PartnerName come from the list response, and
    /// CanViewDetail is decided on the client.
    /// </summary>
    public class Store
    {
        public long Id { get; set; }
        public string Name { get; set; }   // 상점명
        public StoreStatus Status { get; set; }
        public StoreManageType ManageType { get; set; }
        public DateTime OpeningDate { get; set; }   // 개업일
        public DateTime CreatedAt { get; set; }
        public bool IsNew { get; set; }   // 신규 상점
        public string Sido { get; set; }
        public string Gugun { get; set; }
        public string Eupmyundong { get; set; }
        public string Bunji { get; set; }
        public string AddressDetail { get; set; }
        public bool UsePoint { get; set; }   // 포인트 사용
        public double PointBalance { get; set; }   // 포인트 잔액
        public bool IsExcludedPartnerSubmitOrderStore { get; set; }   // 지사 배송 요청 제외 상점
        public PrepaidProtectServiceSubscribedStatus? PrepaidProtectServiceSubscribedStatus { get; set; }
        public long? PartnerId { get; set; }   // 감시 지사 ID
        public string PartnerName { get; set; }   // 감시 지사명
        public bool CanViewDetail { get; set; }   // 상세 조회 가능
    }
}
