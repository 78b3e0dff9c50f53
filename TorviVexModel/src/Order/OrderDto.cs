/*
 * Mirrors one order as exchanged in JSON through Newtonsoft.Json, with each property bound to the
 * camel-case name in its JsonProperty attribute, so the C# names can differ from the wire names.
 * Almost every value is nullable or a reference type, so a field that the JSON omits or sends as
 * null comes through as null instead of a default value; ReturnRequested is the one exception.
 * Money amounts share MoneyDto, places share LocationDto, and states such as Status and
 * DeliveryClass stay as plain strings. PickupAdjustmentDto is the small nested object behind
 * LastPickupAdjustment.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Order
{
    /// <summary>
    /// 주문 정보
    /// </summary>
    public class OrderDto
    {
        /// <summary>
        /// Nullable like the other ids, so an absent id stays distinct from zero.
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("orderNumber")]
        public string OrderNumber { get; set; }

        [JsonProperty("trackingNumber")]
        public string TrackingNumber { get; set; }

        [JsonProperty("applicantDeliveryNumber")]
        public string ApplicantDeliveryNumber { get; set; }

        [JsonProperty("applicantOrderChannel")]
        public string ApplicantOrderChannel { get; set; }

        [JsonProperty("applicantOrderNumber")]
        public string ApplicantOrderNumber { get; set; }

        /// <summary>
        /// Three partners appear on the order, each with its own fee: management, monitoring and
        /// sales. Only the first two also carry an id.
        /// </summary>
        [JsonProperty("managementPartnerId")]
        public long? ManagementPartnerId { get; set; }

        [JsonProperty("managementPartnerName")]
        public string ManagementPartnerName { get; set; }

        [JsonProperty("managementFee")]
        public MoneyDto ManagementFee { get; set; }

        [JsonProperty("monitoringPartnerId")]
        public long? MonitoringPartnerId { get; set; }

        [JsonProperty("monitoringPartnerName")]
        public string MonitoringPartnerName { get; set; }

        [JsonProperty("monitoringFee")]
        public MoneyDto MonitoringFee { get; set; }

        [JsonProperty("salesPartnerName")]
        public string SalesPartnerName { get; set; }

        [JsonProperty("salesMarginFee")]
        public MoneyDto SalesMarginFee { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Every timestamp is DateTime?, so one that the JSON omits or sends as null stays null
        /// instead of becoming DateTime.MinValue.
        /// </summary>
        [JsonProperty("createdAt")]
        public System.DateTime? CreatedAt { get; set; }

        [JsonProperty("assignedAt")]
        public System.DateTime? AssignedAt { get; set; }

        [JsonProperty("submittedAt")]
        public System.DateTime? SubmittedAt { get; set; }

        [JsonProperty("pickedUpAt")]
        public System.DateTime? PickedUpAt { get; set; }

        [JsonProperty("deliveredAt")]
        public System.DateTime? DeliveredAt { get; set; }

        [JsonProperty("expectedAt")]
        public System.DateTime? ExpectedAt { get; set; }

        [JsonProperty("reservedAt")]
        public System.DateTime? ReservedAt { get; set; }

        [JsonProperty("canceledAt")]
        public System.DateTime? CanceledAt { get; set; }

        /// <summary>
        /// A nested object that holds only a requested pickup time. It is null when the JSON has no
        /// adjustment.
        /// </summary>
        [JsonProperty("lastPickupAdjustment")]
        public PickupAdjustmentDto LastPickupAdjustment { get; set; }

        /// <summary>
        /// Kept beside LastPickupAdjustment so that the first requested pickup time and the latest
        /// one can be read separately.
        /// </summary>
        [JsonProperty("initialRequestedPickupAt")]
        public System.DateTime? InitialRequestedPickupAt { get; set; }

        [JsonProperty("applicant")]
        public ContactDto Applicant { get; set; }

        [JsonProperty("assignedAgent")]
        public AssignedAgentDto AssignedAgent { get; set; }

        [JsonProperty("agentFee")]
        public MoneyDto AgentFee { get; set; }

        [JsonProperty("origin")]
        public LocationDto Origin { get; set; }

        [JsonProperty("dest")]
        public LocationDto Dest { get; set; }

        /// <summary>
        /// A plain double with no unit in the type; the value is taken exactly as the server sends
        /// it.
        /// </summary>
        [JsonProperty("distOriginToDest")]
        public double? DistOriginToDest { get; set; }

        [JsonProperty("enforcedAssignmentConfirmAt")]
        public System.DateTime? EnforcedAssignmentConfirmAt { get; set; }

        [JsonProperty("enforcedAssignmentStatus")]
        public string EnforcedAssignmentStatus { get; set; }

        [JsonProperty("clientCharge")]
        public MoneyDto ClientCharge { get; set; }

        [JsonProperty("baseCharge")]
        public MoneyDto BaseCharge { get; set; }

        [JsonProperty("extraCharge")]
        public MoneyDto ExtraCharge { get; set; }

        [JsonProperty("expenseFee")]
        public MoneyDto ExpenseFee { get; set; }

        [JsonProperty("billingAmount")]
        public MoneyDto BillingAmount { get; set; }

        /// <summary>
        /// Pay method, pay time and relay type are raw strings, so an unfamiliar server value
        /// deserializes without error instead of failing an enum conversion.
        /// </summary>
        [JsonProperty("billingAmountPayMethod")]
        public string BillingAmountPayMethod { get; set; }

        [JsonProperty("clientChargePayTime")]
        public string ClientChargePayTime { get; set; }

        [JsonProperty("agentPurchasePermit")]
        public bool? AgentPurchasePermit { get; set; }

        [JsonProperty("submittedBy")]
        public RalnolinUserDto SubmittedBy { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("signatureUrl")]
        public string SignatureUrl { get; set; }

        [JsonProperty("paymentFinished")]
        public bool? PaymentFinished { get; set; }

        [JsonProperty("deliveryClass")]
        public string DeliveryClass { get; set; }

        [JsonProperty("hasPaymentHistory")]
        public bool? HasPaymentHistory { get; set; }

        /// <summary>
        /// Has no initializer, so it is null rather than an empty list when the JSON omits the
        /// array. Check it before iterating.
        /// </summary>
        [JsonProperty("extraChargeItems")]
        public List<ExtraChargeItemDto> ExtraChargeItems { get; set; }

        [JsonProperty("paymentRelayType")]
        public string PaymentRelayType { get; set; }

        [JsonProperty("destInfoExpired")]
        public bool? DestInfoExpired { get; set; }

        /// <summary>
        /// The only non-nullable flag. An absent value reads as false, so it cannot tell a missing
        /// field from an explicit false.
        /// </summary>
        [JsonProperty("returnRequested")]
        public bool ReturnRequested { get; set; }

        [JsonProperty("directDelivery")]
        public bool? DirectDelivery { get; set; }

        [JsonProperty("forceAssignExtraChargeAmount")]
        public MoneyDto ForceAssignExtraChargeAmount { get; set; }

        [JsonProperty("forceAssignExtraChargeReason")]
        public string ForceAssignExtraChargeReason { get; set; }

        [JsonProperty("partnerSubmitOrderInfo")]
        public PartnerSubmitOrderInfoDto PartnerSubmitOrderInfo { get; set; }

        /// <summary>
        /// Nullable like the other flags, so it has three states: true, false, or not sent.
        /// </summary>
        [JsonProperty("nvpOrder")]
        public bool? NvpOrder { get; set; }
    }

    /// <summary>
    /// 마지막 픽업 시간 조정
    /// </summary>
    public class PickupAdjustmentDto
    {
        /// <summary>
        /// Null when the JSON object lacks this field, even if the enclosing adjustment is present.
        /// </summary>
        [JsonProperty("requestedPickupAt")]
        public System.DateTime? RequestedPickupAt { get; set; }
    }
}
