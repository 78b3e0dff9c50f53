/*
 * Defines the JSON messages for manager-side order work: assigning an agent, changing status,
 * searching and listing orders, reading order detail, payment history and assignment status,
 * pricing plans and editing an order. Every property takes its wire name from its JsonProperty
 * attribute through Newtonsoft.Json. Renaming a C# property therefore leaves the JSON unchanged,
 * while editing an attribute string changes the contract. Every response class builds on
 * BaseResponse or PaginationResponse. Small nested types such as CargoInfoDto, ExtraChargeItemDto
 * and OrderCountDto are reused inside the larger messages, and none of the classes holds logic or
 * shared state.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Order
{
    /// <summary>
    /// Agent attached to an order. Id and PartnerId are nullable, so a payload without them reads
    /// as null instead of 0, and IsFriends keeps an absent value apart from false.
    /// </summary>
    public class AssignedAgentDto
    {
        [JsonProperty("agentNumber")]
        public string AgentNumber { get; set; }

        [JsonProperty("contact")]
        public ContactDto Contact { get; set; }

        /// <summary>
        /// Null when the key is absent or null, and an empty list when the payload sends an empty
        /// array, so callers that iterate must check for null first.
        /// </summary>
        [JsonProperty("handlingCargoTypes")]
        public List<string> HandlingCargoTypes { get; set; }

        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// Position uses LatLngDto, a different type from the LocationDto that
        /// ManagerUpdateOrderReq uses for origin and destination.
        /// </summary>
        [JsonProperty("location")]
        public LatLngDto Location { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("partnerId")]
        public long? PartnerId { get; set; }

        [JsonProperty("partnerName")]
        public string PartnerName { get; set; }

        [JsonProperty("vehicleType")]
        public string VehicleType { get; set; }

        [JsonProperty("isFriends")]
        public bool? IsFriends { get; set; }
    }

    /// <summary>
    /// CargoVolume is a string, not a number, so whatever text arrives passes through unparsed.
    /// Count is nullable, so a missing count reads as null rather than 0.
    /// </summary>
    public class CargoInfoDto
    {
        [JsonProperty("cargoType")]
        public string CargoType { get; set; }

        [JsonProperty("cargoVolume")]
        public string CargoVolume { get; set; }

        [JsonProperty("count")]
        public int? Count { get; set; }
    }

    /// <summary>
    /// Shares the approvalDate and approvalNumber keys with CreditCardApprovalInfoDto but adds a
    /// relay type instead of card fields.
    /// </summary>
    public class CashReceiptInfoDto
    {
        [JsonProperty("approvalDate")]
        public System.DateTime? ApprovalDate { get; set; }

        [JsonProperty("approvalNumber")]
        public string ApprovalNumber { get; set; }

        [JsonProperty("paymentRelayType")]
        public string PaymentRelayType { get; set; }
    }

    public class CreditCardApprovalInfoDto
    {
        [JsonProperty("approvalDate")]
        public System.DateTime? ApprovalDate { get; set; }

        [JsonProperty("approvalNumber")]
        public string ApprovalNumber { get; set; }

        [JsonProperty("cardCompany")]
        public string CardCompany { get; set; }

        [JsonProperty("cardNumber")]
        public string CardNumber { get; set; }
    }

    /// <summary>
    /// Pairs a display label with a MoneyDto amount; a list of these can describe several
    /// surcharges separately.
    /// </summary>
    public class ExtraChargeItemDto
    {
        [JsonProperty("charge")]
        public MoneyDto Charge { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// AgentId and OrderId are plain long, so they are always written and an unset one goes out as
    /// 0. The number strings beside them are nullable references, and Agree is a nullable bool that
    /// can stay unset.
    /// </summary>
    public class ManagerAssignAgentReq
    {
        [JsonProperty("agentId")]
        public long AgentId { get; set; }

        [JsonProperty("agentNumber")]
        public string AgentNumber { get; set; }

        [JsonProperty("agree")]
        public bool? Agree { get; set; }

        [JsonProperty("orderId")]
        public long OrderId { get; set; }

        [JsonProperty("orderNumber")]
        public string OrderNumber { get; set; }

        /// <summary>
        /// Optional surcharge for a forced assignment, carried as a MoneyDto with a free-text
        /// reason; both stay null when no forced charge is sent.
        /// </summary>
        [JsonProperty("forceAssignExtraChargeAmount")]
        public MoneyDto ForceAssignExtraChargeAmount { get; set; }

        [JsonProperty("forceAssignExtraChargeReason")]
        public string ForceAssignExtraChargeReason { get; set; }
    }

    /// <summary>
    /// Like ManagerChangeStatusRes, ManagerGetOrderDetailRes and ManagerUpdateOrderRes, it carries
    /// a single OrderDto under the key order, so code reading the order can treat these four
    /// responses alike.
    /// </summary>
    public class ManagerAssignAgentRes: BaseResponse
    {
        [JsonProperty("order")]
        public OrderDto Order { get; set; }
    }

    /// <summary>
    /// OrderStatus is a plain string, and this type enforces no set of allowed values; both fields
    /// may be left null.
    /// </summary>
    public class ManagerChangeStatusReq
    {
        [JsonProperty("orderId")]
        public long? OrderId { get; set; }

        [JsonProperty("orderStatus")]
        public string OrderStatus { get; set; }
    }

    public class ManagerChangeStatusRes : BaseResponse
    {
        [JsonProperty("order")]
        public OrderDto Order { get; set; }
    }

    /// <summary>
    /// Search filters for orders. Identifier and free-text filters are wrapped in Emptiable, while
    /// code-like strings, dates, flags and paging fields are plain nullable values. A new filter
    /// should follow the form of the similar fields beside it.
    /// </summary>
    public class ManagerFindOrdersReq
    {
        [JsonProperty("agentId")]
        public Emptiable<long?> AgentId { get; set; }

        [JsonProperty("agentName")]
        public Emptiable<string> AgentName { get; set; }

        [JsonProperty("agentNumber")]
        public Emptiable<string> AgentNumber { get; set; }

        [JsonProperty("applicantClientName")]
        public Emptiable<string> ApplicantClientName { get; set; }

        [JsonProperty("applicantName")]
        public Emptiable<string> ApplicantName { get; set; }

        [JsonProperty("applicantPhone")]
        public Emptiable<string> ApplicantPhone { get; set; }

        [JsonProperty("cargoType")]
        public string CargoType { get; set; }

        [JsonProperty("clientChargePayTime")]
        public string ClientChargePayTime { get; set; }

        [JsonProperty("clientId")]
        public Emptiable<long?> ClientId { get; set; }

        /// <summary>
        /// DeliveredAtStartDate and DeliveredAtEndDate form one range, and StartDate with EndDate
        /// form another. Each bound is nullable on its own.
        /// </summary>
        [JsonProperty("deliveredAtEndDate")]
        public System.DateTime? DeliveredAtEndDate { get; set; }

        [JsonProperty("deliveredAtStartDate")]
        public System.DateTime? DeliveredAtStartDate { get; set; }

        [JsonProperty("deliveryFeePayTime")]
        public string DeliveryFeePayTime { get; set; }

        [JsonProperty("departmentId")]
        public Emptiable<long?> DepartmentId { get; set; }

        [JsonProperty("destAddressBunjiNoOrBuildingNo")]
        public Emptiable<string> DestAddressBunjiNoOrBuildingNo { get; set; }

        [JsonProperty("destPhone")]
        public Emptiable<string> DestPhone { get; set; }

        [JsonProperty("applicantOrderChannel")]
        public string ApplicantOrderChannel { get; set; }

        [JsonProperty("directDelivery")]
        public bool? DirectDelivery { get; set; }

        [JsonProperty("endDate")]
        public System.DateTime? EndDate { get; set; }

        [JsonProperty("enforcedAssignmentNotConfirm")]
        public bool? EnforcedAssignmentNotConfirm { get; set; }

        [JsonProperty("hasPaymentHistory")]
        public bool? HasPaymentHistory { get; set; }

        [JsonProperty("lastDay")]
        public bool? LastDay { get; set; }

        [JsonProperty("managementPartnerId")]
        public Emptiable<long?> ManagementPartnerId { get; set; }

        [JsonProperty("managementPartnerName")]
        public Emptiable<string> ManagementPartnerName { get; set; }

        [JsonProperty("monitoringPartnerId")]
        public Emptiable<long?> MonitoringPartnerId { get; set; }

        [JsonProperty("monitoringPartnerName")]
        public Emptiable<string> MonitoringPartnerName { get; set; }

        /// <summary>
        /// Offset and Page with Size are both offered, so a caller can page either way; this type
        /// does not decide which wins if both are set.
        /// </summary>
        [JsonProperty("offset")]
        public int? Offset { get; set; }

        [JsonProperty("operatorName")]
        public Emptiable<string> OperatorName { get; set; }

        /// <summary>
        /// The element type is long?, so the list itself admits null entries alongside real ids.
        /// </summary>
        [JsonProperty("orderIds")]
        public List<long?> OrderIds { get; set; }

        [JsonProperty("orderNumber")]
        public Emptiable<string> OrderNumber { get; set; }

        [JsonProperty("originAddress")]
        public Emptiable<string> OriginAddress { get; set; }

        [JsonProperty("originCompanyName")]
        public Emptiable<string> OriginCompanyName { get; set; }

        [JsonProperty("originPhone")]
        public Emptiable<string> OriginPhone { get; set; }

        [JsonProperty("page")]
        public int? Page { get; set; }

        [JsonProperty("payMethod")]
        public string PayMethod { get; set; }

        [JsonProperty("paymentFinished")]
        public bool? PaymentFinished { get; set; }

        [JsonProperty("pickupDelayPossible")]
        public bool? PickupDelayPossible { get; set; }

        [JsonProperty("hideOptionalOrder")]
        public bool? HideOptionalOrder { get; set; }

        [JsonProperty("size")]
        public int? Size { get; set; }

        [JsonProperty("startDate")]
        public System.DateTime? StartDate { get; set; }

        /// <summary>
        /// Null and an empty list are distinct values here and are written differently by the
        /// serializer.
        /// </summary>
        [JsonProperty("statusDurations")]
        public List<string> StatusDurations { get; set; }

        [JsonProperty("statuses")]
        public List<string> Statuses { get; set; }

        [JsonProperty("vehicleExtra")]
        public string VehicleExtra { get; set; }

        [JsonProperty("vehicleType")]
        public string VehicleType { get; set; }

        [JsonProperty("multiPartnerMonitoringOption")]
        public MultiPartnerMonitoringOptionDto MultiPartnerMonitoringOption { get; set; }
    }

    /// <summary>
    /// Paged search result that pairs the current page of orders with an OrderCountDto of
    /// per-status totals.
    /// </summary>
    public class ManagerFindOrdersRes : PaginationResponse
    {
        [JsonProperty("orderCount")]
        public OrderCountDto OrderCount { get; set; }

        [JsonProperty("orders")]
        public List<OrderDto> Orders { get; set; }
    }

    public class ManagerGetOrderDetailRes : BaseResponse
    {
        [JsonProperty("order")]
        public OrderDto Order { get; set; }
    }

    /// <summary>
    /// The guides arrive as one string, not a list, so splitting or formatting is up to the reader.
    /// </summary>
    public class ManagerGetOrderOverloadAndDeliveryGuideRes : BaseResponse
    {
        [JsonProperty("overloadAndDeliveryGuides")]
        public string OverloadAndDeliveryGuides { get; set; }
    }

    /// <summary>
    /// Paged payment history for an order, one PaymentHistoryDto per entry.
    /// </summary>
    public class ManagerGetOrderPayHistoryRes : PaginationResponse
    {
        [JsonProperty("history")]
        public List<PaymentHistoryDto> History { get; set; }
    }

    /// <summary>
    /// Both ids are nullable, so the request can be sent with either one unset.
    /// </summary>
    public class ManagerGetOrderStatusForAssignReq
    {
        [JsonProperty("agentId")]
        public long? AgentId { get; set; }

        [JsonProperty("orderId")]
        public long? OrderId { get; set; }
    }

    /// <summary>
    /// Pre-assignment check result. Most flags are nullable, so absent and false stay
    /// distinguishable.
    /// </summary>
    public class ManagerGetOrderStatusForAssignRes : BaseResponse
    {
        [JsonProperty("assignedAgentId")]
        public long? AssignedAgentId { get; set; }

        [JsonProperty("assignedAgentName")]
        public string AssignedAgentName { get; set; }

        [JsonProperty("enoughAgentMcash")]
        public bool? EnoughAgentMcash { get; set; }

        [JsonProperty("enoughPartnerMcash")]
        public bool? EnoughPartnerMcash { get; set; }

        [JsonProperty("orderStatus")]
        public string OrderStatus { get; set; }

        [JsonProperty("partnerHasPending")]
        public bool? PartnerHasPending { get; set; }

        [JsonProperty("requestAgentHasPending")]
        public bool? RequestAgentHasPending { get; set; }

        /// <summary>
        /// Unlike the other flags this is a plain bool: a missing key reads as false, so absent and
        /// false cannot be told apart.
        /// </summary>
        [JsonProperty("unsharedStoreByAgent")]
        public bool UnsharedStoreByAgent { get; set; }
    }

    /// <summary>
    /// Pages one partner's orders by page and size, optionally bounded by a date range and a list
    /// of status strings.
    /// </summary>
    public class ManagerListPartnerOrdersReq
    {
        [JsonProperty("endDate")]
        public System.DateTime? EndDate { get; set; }

        [JsonProperty("page")]
        public int? Page { get; set; }

        [JsonProperty("partnerId")]
        public long? PartnerId { get; set; }

        [JsonProperty("size")]
        public int? Size { get; set; }

        [JsonProperty("startDate")]
        public System.DateTime? StartDate { get; set; }

        [JsonProperty("statuses")]
        public List<string> Statuses { get; set; }

    }

    public class ManagerListPartnerOrdersRes: PaginationResponse
    { 
        [JsonProperty("orders")]
        public List<OrderDto> Orders { get; set; }
    }

    /// <summary>
    /// Pricing plans come back as a list of PricingPlanDto under pricingPlanDtoList.
    /// </summary>
    public class ManagerPricingPlanRes : BaseResponse
    {
        [JsonProperty("pricingPlanDtoList")]
        public List<PricingPlanDto> PricingPlanDtoList { get; set; }
    }

    /// <summary>
    /// Edit payload for an order. Almost every editable field is wrapped in Emptiable, while the
    /// four pay method and pay time strings and OrderId are plain nullable values. Keep that split
    /// when adding fields, so a new field matches the form of its neighbours.
    /// </summary>
    public class ManagerUpdateOrderReq
    {
        [JsonProperty("agentId")]
        public Emptiable<long?> AgentId { get; set; }

        [JsonProperty("applicant")]
        public Emptiable<ContactDto> Applicant { get; set; }

        [JsonProperty("billableCargoPrice")]
        public Emptiable<MoneyDto> BillableCargoPrice { get; set; }

        [JsonProperty("billingAmount")]
        public Emptiable<MoneyDto> BillingAmount { get; set; }

        [JsonProperty("cargoInfo")]
        public Emptiable<CargoInfoDto> CargoInfo { get; set; }

        [JsonProperty("channel")]
        public Emptiable<string> Channel { get; set; }

        [JsonProperty("clientCharge")]
        public Emptiable<MoneyDto> ClientCharge { get; set; }

        [JsonProperty("clientChargePayMethod")]
        public string ClientChargePayMethod { get; set; }

        [JsonProperty("clientChargePayTime")]
        public string ClientChargePayTime { get; set; }

        [JsonProperty("customerId")]
        public Emptiable<long?> CustomerId { get; set; }

        [JsonProperty("deliveryFeePayMethod")]
        public string DeliveryFeePayMethod { get; set; }

        [JsonProperty("deliveryFeePayTime")]
        public string DeliveryFeePayTime { get; set; }

        [JsonProperty("dest")]
        public Emptiable<LocationDto> Dest { get; set; }

        [JsonProperty("expenseFee")]
        public Emptiable<MoneyDto> ExpenseFee { get; set; }

        [JsonProperty("extraCharge")]
        public Emptiable<MoneyDto> ExtraCharge { get; set; }

        [JsonProperty("monitoringPartnerId")]
        public Emptiable<long?> MonitoringPartnerId { get; set; }

        [JsonProperty("notes")]
        public Emptiable<string> Notes { get; set; }

        [JsonProperty("orderId")]
        public long? OrderId { get; set; }

        [JsonProperty("origin")]
        public Emptiable<LocationDto> Origin { get; set; }

        /// <summary>
        /// Pickup delay and requested pickup are whole minutes as int?, whereas ReservedAt is a
        /// full DateTime.
        /// </summary>
        [JsonProperty("pickupDelayAtInMinutes")]
        public Emptiable<int?> PickupDelayAtInMinutes { get; set; }

        [JsonProperty("pickupDelayPossible")]
        public Emptiable<bool?> PickupDelayPossible { get; set; }

        [JsonProperty("primeDeliveryFee")]
        public Emptiable<MoneyDto> PrimeDeliveryFee { get; set; }

        [JsonProperty("requestedPickupAtInMinutes")]
        public Emptiable<int?> RequestedPickupAtInMinutes { get; set; }

        /// <summary>
        /// Vehicle types and extras are whole lists inside Emptiable, so a change sends the
        /// complete list rather than single items.
        /// </summary>
        [JsonProperty("requestedVehicleTypes")]
        public Emptiable<List<string>> RequestedVehicleTypes { get; set; }

        [JsonProperty("reservedAt")]
        public Emptiable<System.DateTime?> ReservedAt { get; set; }

        [JsonProperty("salesMarginFee")]
        public Emptiable<MoneyDto> SalesMarginFee { get; set; }

        [JsonProperty("vehicleExtras")]
        public Emptiable<List<string>> VehicleExtras { get; set; }
    }

    public class ManagerUpdateOrderRes: BaseResponse
    {
        [JsonProperty("order")]
        public OrderDto Order { get; set; }
    }

    /// <summary>
    /// Six per-status counters, each long?, so a missing counter reads as null rather than 0.
    /// Summing them needs null handling, for example treating null as 0.
    /// </summary>
    public class OrderCountDto
    {
        [JsonProperty("assignedOrdersCount")]
        public long? AssignedOrdersCount { get; set; }

        [JsonProperty("awaitingOrdersCount")]
        public long? AwaitingOrdersCount { get; set; }

        [JsonProperty("canceledOrdersCount")]
        public long? CanceledOrdersCount { get; set; }

        [JsonProperty("deliveredOrdersCount")]
        public long? DeliveredOrdersCount { get; set; }

        [JsonProperty("pickedUpOrdersCount")]
        public long? PickedUpOrdersCount { get; set; }

        [JsonProperty("submittedOrdersCount")]
        public long? SubmittedOrdersCount { get; set; }
    }

}
