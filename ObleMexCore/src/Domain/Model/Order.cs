using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Plain properties do not raise change notifications, so values that depend on time must be
    /// re-read to refresh.
    /// </summary>
    public class Order : ObservableObject
    {
        public long? Id { get; set; }
        public string Number { get; set; }                            // 주문 번호
        public string TrackingNumber { get; set; }                    // 송장번호
        public string ApplicantDeliveryNumber { get; set; }           // 고객 배송번호
        public ApplicantOrderChannel? ApplicantOrderChannel { get; set; }             // 주문 출처 유형
        public DisplayDeliveryType DisplayDeliveryType { get; set; }      // 배송 유형
        public string ApplicantOrderNumber { get; set; }              // 주문자 주문 번호
        public long? ManagementPartnerId { get; set; }                // 관리 지사 ID
        public string ManagementPartnerName { get; set; }             // 관리 지사 이름
        public double? ManagementFee { get; set; }                    // 관리 지사 수수료
        public long? MonitoringPartnerId { get; set; }                // 감시 지사 ID
        public string MonitoringPartnerName { get; set; }             // 감시 지사 이름
        public double? MonitoringFee { get; set; }                    // 감시 지사 수수료
        public string SalesPartnerName { get; set; }                  // 영업 지사 이름
        public double? SalesMarginFee { get; set; }                   // 영업 지사 마진
        public OrderStatus? Status { get; set; }                      // 현재 상태
        public DateTime? CreatedAt { get; set; }                      // 주문 등록 일자
        public DateTime? AssignedAt { get; set; }                     // 주문 할당 일자
        public DateTime? SubmittedAt { get; set; }                    // 주문 수행 일자 => 우선 최초 수행일시로 한다.
        public DateTime? PickedUpAt { get; set; }                     // 픽업 완료 일자
        public DateTime? DeliveredAt { get; set; }                    // 배송 완료 일자
        public DateTime? ExpectedAt { get; set; }                     // 배송 예정 일자
        public DateTime? ReservedAt { get; set; }                     // 예약 처리 일자 
        public DateTime? CanceledAt { get; set; }                     // 취소 요청 일자
        public DateTime? LastPickupAdjustment { get; set; }           // 마지막 픽업 시간 조정
        public DateTime? InitialRequestedPickupAt { get; set; }       // 초기 픽업 요청 시간
        public Contact Applicant { get; set; }                        // 주문자
        public AssignedAgent Agent { get; set; }                      // 배송 담당 에이전트
        public double? AgentFee { get; set; }                         // 에이전트 배송 요금 30.0, 30000.0(100%)
        public Location OriginLocation { get; set; }                  // 픽업 위치
        public Location DestLocation { get; set; }                    // 배송 위치
        public double? Distance { get; set; }                         // 주문 수행 거리 (km)
        public DateTime? EnforcedAssignmentConfirmAt { get; set; }    // 강제 배정 확정 일자
        public EnforcedAssignmentStatus? EnforcedAssignmentStatus { get; set; }
        public double? ClientCharge { get; set; }                     // 고객 요금 (BaseCharge + MarginFee + ExtraCharge)
        public double? BaseCharge { get; set; }                       // 고객 배송 요금 (30%)
        public double? MarginFee { get; set; }                        // 지사의 마진 (20%)
        public double? ExtraCharge { get; set; }                      // 추가 요금
        public double? ExpenseFee { get; set; }                       // 추가 비용
        /// <summary>
        /// Null whenever BaseCharge is null, because the other parts default to 0 but BaseCharge
        /// does not. For example, 3000 + 500 + no extra + 200 gives 3700.
        /// </summary>
        public decimal? TotalAmount => (decimal?)(BaseCharge + (MarginFee ?? 0) + (ExtraCharge ?? 0) + (ExpenseFee ?? 0));                       // 고객에게 청구될 총 금액(BaseCharge + MarginFee + ExtraCharge + ExpenseFee)
        /// <summary>
        /// Never null, since missing branch fees count as 0.
        /// </summary>
        public decimal TotalFee => (decimal)((SalesMarginFee ?? 0) + (ManagementFee ?? 0) + (MonitoringFee ?? 0));   // 지사 수수료 합
        public double? BillingAmount { get; set; }                    // 청구 요금
        public BillingAmountPayMethod? BillingAmountPayMethod { get; set; }            // 청구 요금 지급 방법
        public ClientChargePayTime? ClientChargePayTime { get; set; }              // 청구 요금 지급 시기
        public bool? AgentPurchasePermit { get; set; }                // 에이전트의약품 출고 가능
        public string SubmittedName { get; set; }                     // 수령 받은 사람의 이름
        public string Notes { get; set; }                             // 주문 수행 과정의 노트        
        public string SignatureUrl { get; set; }                      // 서명 이미지 URL
        public bool? PaymentFinished { get; set; }                    // 결제 끝났는가?
        public string DeliveryClass { get; set; }                     // 배송 구분
        public bool? HasPaymentHistory { get; set; }                  // 결제 내역 보기
        public List<ExtraChargeItem> ExtraChargeItemList { get; set; } // 추가 요금 목록
        public PaymentRelayType? PaymentRelayType { get; set; }                 // 결제 중계 유형(KICC NICE)
        public bool? DestInfoExpired { get; set; }                    // 도착지 정보 노출 차단. 보내는 사람 권한에 따라 달라짐.        
        public bool ReturnRequested { get; set; }                    // 파트너에게 회송요청이 가능한가?
        public bool IsDirectDelivery { get; set; }                    // 직행배송이 가능한가?
        public double? ForceAssignExtraChargeAmount { get; set; } // 강제 배정시 추가 요금
        public ForceAssignExtraChargeReason? ForceAssignExtraChargeReason { get; set; } // 강제 배정 추가 요금 사유
        /// <summary>
        /// Also true when the courier's PartnerId is null but a monitoring branch is set, because
        /// nullable values compare unequal.
        /// </summary>
        public bool IsSharedOrder => Agent != null && Agent.PartnerId != MonitoringPartnerId; // 배정의 지사와 배송의 지사가 다른 경우
        /// <summary>
        /// A null amount compares as false, so it reads as not charged.
        /// </summary>
        public bool IsExtraChargedByPartner => ForceAssignExtraChargeAmount > 0; // <파트너에게 부과한 강제 배정 할증>

        /// <summary>
        /// Null only for AWAITING. Every other status, including a null status, reports CreatedAt.
        /// </summary>
        public System.DateTime? FirstSubmittedAt =>
            Status == OrderStatus.AWAITING
                ? (System.DateTime?)null
                : CreatedAt;                      // 최초 수행 일시("요청": 대기건은 주문 수행일시는 널. 이외에는 주문등록일자와 같음.)
        public PartnerSubmitOrderInfo PartnerSubmitOrderInfo { get; set; }  // 지사 배송 요청건 정보
        public bool? NvpOrder { get; set; }   // 서버에서 NVP, NCP 주문과 구분하기 위한 내려오는 값.
        public bool IsPartnerSubmitOrder => PartnerSubmitOrderInfo != null; // 매장(지사) 배송 요청건
        /// <summary>
        /// Measured from the timestamp of the current stage. Other statuses, or a missing
        /// timestamp, give null.
        /// </summary>
        public TimeSpan? CurrentStatusElapsedTime => Status switch
        {
            OrderStatus.SUBMITTED => GetElapsedTimeFrom(SubmittedAt),
            OrderStatus.ASSIGNED => GetElapsedTimeFrom(AssignedAt),
            OrderStatus.PICKED_UP => GetElapsedTimeFrom(PickedUpAt),
            _ => null
        };
        /// <summary>
        /// Stops at DELIVERED or CANCELED. A null status still measures from CreatedAt.
        /// </summary>
        public TimeSpan? ElapsedTimeSinceSubmission
            => (Status is OrderStatus.DELIVERED or OrderStatus.CANCELED)
                ? default(TimeSpan?)
                : GetElapsedTimeFrom(CreatedAt);

        /// <summary>
        /// Measured against the server clock. A null or future time gives null, never a negative
        /// span.
        /// </summary>
        private TimeSpan? GetElapsedTimeFrom(DateTime? dateTime)
            => dateTime is { } time && ServerDateTime.Now > time
                ? ServerDateTime.Now - time
                : default(TimeSpan?);
    }


}
