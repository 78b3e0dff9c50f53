using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store.DeliveryRequest;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// Full store record. OperatingHours is keyed by weekday, Monday first.
    /// </summary>
    public class StoreDetail
    {
        public long Id { get; set; }
        public string Name { get; set; }   // 상점명
        public string Phone { get; set; }
        public string ContactName { get; set; }   // 담당자
        public string ContactPhone { get; set; }
        public StoreStatus OperatingStatus { get; set; }
        public int MinPickUpRequestTime { get; set; }   // 최소 픽업 요청 시간
        public string UserId { get; set; }
        public Dictionary<DayOfWeek, List<StoreHours>> OperatingHours { get; set; }   // 영업 시간
        public StoreAddress StoreAddresses { get; set; }
        public StorePricingPolicy PricingPolicy { get; set; }   // 배송비 정책
        public DateTime OpeningDate { get; set; }   // 개업일
        public bool AgentBuyingPossible { get; set; }   // 에이전트 구매 대행 가능
        public OrderExposureType OrderExposurePolicy { get; set; }   // 주문 노출 정책
        public StoreManageType ManageType { get; set; }
        public bool UsePoint { get; set; }   // 포인트 사용
        public double PointBalance { get; set; }   // 포인트 잔액
        public DateTime CreatedAt { get; set; }
        public bool? DestPhoneRequired { get; set; }   // 배송지 전화번호 필수
        public bool IsExcludedPartnerSubmitOrderStore { get; set; }   // 지사 배송 요청 제외 상점
        public StoreBankAccount BankAccount { get; set; }
        public List<PickupRequestTime> PickupRequestTimeOptions { get; set; }   // 픽업 요청 시간 선택지
        public PrepaidProtectServiceSubscribedStatus? PrepaidProtectServiceSubscribedStatus { get; set; }
    }
}
