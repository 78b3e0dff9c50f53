using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// 가게 상세 정보
    /// </summary>
    public class StoreDetailDto
    {
        /// <summary>
        /// 가게 ID
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }
        /// <summary>
        /// 가게명
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 가게 전화번호
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }
        /// <summary>
        /// 가게 담당자 이름
        /// </summary>
        [JsonProperty("contactName")]
        public string ContactName { get; set; }
        /// <summary>
        /// 가게 담당자 전화번호
        /// </summary>
        [JsonProperty("contactPhone")]
        public string ContactPhone { get; set; }
        /// <summary>
        /// 운영 상태
        /// </summary>
        [JsonProperty("operatingStatus")]
        public string OperatingStatus { get; set; }
        /// <summary>
        /// 최소 요청 시간
        /// </summary>
        [JsonProperty("minPickUpRequestTime")]
        public int MinPickUpRequestTime { get; set; }
        /// <summary>
        /// 보내로 유저 id
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }
        /// <summary>
        /// 스토어 주간 운영 시간 조건
        /// </summary>
        [JsonProperty("operatingHours")]
        public StoreWeeklyHoursDto OperatingHours { get; set; }
        /// <summary>
        /// 스토어 주소
        /// </summary>
        [JsonProperty("storeAddresses")]
        public StoreAddressDto StoreAddresses { get; set; }
        /// <summary>
        /// 스토어 가격
        /// </summary>
        [JsonProperty("pricingPolicy")]
        public StorePricingPolicyDto PricingPolicy { get; set; }
        /// <summary>
        /// 오픈 일시
        /// </summary>
        [JsonProperty("openingDate")]
        public DateTime OpeningDate { get; set; }
        /// <summary>
        /// 대리 가입 가능 여부
        /// </summary>
        [JsonProperty("agentBuyingPossible")]
        public bool AgentBuyingPossible { get; set; }
        /// <summary>
        /// 오더 노출 정책
        /// </summary>
        [JsonProperty("orderExposurePolicies")]
        public List<StoreOrderExposurePolicyDto> OrderExposurePolicies { get; set; }
        /// <summary>
        /// 관리 유형
        /// </summary>
        [JsonProperty("manageType")]
        public string ManageType { get; set; }
        /// <summary>
        /// 포인트 사용 여부
        /// </summary>
        [JsonProperty("usePoint")]
        public bool UsePoint { get; set; }
        /// <summary>
        /// 포인트 잔액
        /// </summary>
        [JsonProperty("pointBalance")]
        public double PointBalance { get; set; }
        /// <summary>
        /// 등록 일시
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// 도착지 전화번호 영수증 필수 여부
        /// </summary>
        [JsonProperty("destPhoneRequired")]
        public bool? DestPhoneRequired { get; set; }
        /// <summary>
        /// 원리이브 전송여부
        /// </summary>
        [JsonProperty("isExcludedPartnerSubmitOrderStore")]
        public bool IsExcludedPartnerSubmitOrderStore { get; set; }
        /// <summary>
        /// 입금 계좌
        /// </summary>
        [JsonProperty("bankAccount")]
        public StoreBankAccountDto BankAccount { get; set; }
        /// <summary>
        /// 즉시배차 요청 가능 시간 리스트(분단위)
        /// </summary>
        [JsonProperty("pickupRequestTimeOptions")]
        public List<PickupRequestTimeDto> PickupRequestTimeOptions { get; set; }
        /// <summary>
        /// 보내요케어 가입 상태
        /// </summary>
        [JsonProperty("prepaidProtectServiceSubscribedStatus")]
        public string PrepaidProtectServiceSubscribedStatus { get; set; }
    }
}
