/*
 * Models one change event on an order, deserialized from JSON by Newtonsoft. Most fields come in
 * pairs suffixed Before and After, so a reader compares each pair to see what the event changed. A
 * few fields stand alone, such as the order id, type, claim code, user, creation time and the
 * pickup and overload times. The nested agent, address, partner, payment and charge types are
 * shared by both sides of each pair. Every value-type property is nullable, so a key the payload
 * omits becomes null rather than 0, false or DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorviVex.Model.MonitoringService
{
    public class MonitoringServiceOrderEventRes
    {
        /// <summary>
        /// By default Newtonsoft builds a separate object for each key, so compare nested fields
        /// such as Id rather than references to tell whether the agent changed.
        /// </summary>
        [JsonProperty("agentAfter")]
        public MonitoringServiceAgentRes AgentAfter { get; set; }

        [JsonProperty("agentBefore")]
        public MonitoringServiceAgentRes AgentBefore { get; set; }

        /// <summary>
        /// These nullable flags have three states: true, false, and null when the key is missing.
        /// Test HasValue before reading Value.
        /// </summary>
        [JsonProperty("agentPurchasePermittedAfter")]
        public bool? AgentPurchasePermittedAfter { get; set; }

        [JsonProperty("agentPurchasePermittedBefore")]
        public bool? AgentPurchasePermittedBefore { get; set; }

        [JsonProperty("applicantDeliveryNumberAfter")]
        public string ApplicantDeliveryNumberAfter { get; set; }

        [JsonProperty("applicantDeliveryNumberBefore")]
        public string ApplicantDeliveryNumberBefore { get; set; }

        [JsonProperty("applicantOrderNumberAfter")]
        public string ApplicantOrderNumberAfter { get; set; }

        [JsonProperty("applicantOrderNumberBefore")]
        public string ApplicantOrderNumberBefore { get; set; }

        /// <summary>
        /// Amounts are doubles, so arithmetic on them can carry binary rounding. For example, 0.1 +
        /// 0.2 gives 0.30000000000000004, which is not equal to 0.3.
        /// </summary>
        [JsonProperty("billableCargoPriceAfter")]
        public double? BillableCargoPriceAfter { get; set; }

        [JsonProperty("billableCargoPriceBefore")]
        public double? BillableCargoPriceBefore { get; set; }

        [JsonProperty("billingAmountAfter")]
        public double? BillingAmountAfter { get; set; }

        [JsonProperty("billingAmountBefore")]
        public double? BillingAmountBefore { get; set; }

        [JsonProperty("billingAmountPayMethodAfter")]
        public string BillingAmountPayMethodAfter { get; set; }

        [JsonProperty("billingAmountPayMethodBefore")]
        public string BillingAmountPayMethodBefore { get; set; }

        [JsonProperty("cancellationFeeAfter")]
        public double? CancellationFeeAfter { get; set; }

        [JsonProperty("cancellationFeeBefore")]
        public double? CancellationFeeBefore { get; set; }

        [JsonProperty("channelAfter")]
        public string ChannelAfter { get; set; }

        [JsonProperty("channelBefore")]
        public string ChannelBefore { get; set; }

        [JsonProperty("claimCode")]
        public MonitoringServiceClaimCodeRes ClaimCode { get; set; }

        [JsonProperty("clientChargeAfter")]
        public double? ClientChargeAfter { get; set; }

        [JsonProperty("clientChargeBefore")]
        public double? ClientChargeBefore { get; set; }

        /// <summary>
        /// Kept as one value for the event, not a pair. With Newtonsoft's default settings, its
        /// DateTimeKind follows the JSON text: Utc for a trailing Z, Local for an offset, and
        /// Unspecified for neither.
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime? CreatedAt { get; set; }

        /// <summary>
        /// Each expected time also has a minute count in the next pair. The two are separate keys,
        /// and nothing here keeps them consistent.
        /// </summary>
        [JsonProperty("deliveryExpectedAtAfter")]
        public DateTime? DeliveryExpectedAtAfter { get; set; }

        [JsonProperty("deliveryExpectedAtBefore")]
        public DateTime? DeliveryExpectedAtBefore { get; set; }

        [JsonProperty("deliveryExpectedAtInMinutesAfter")]
        public int? DeliveryExpectedAtInMinutesAfter { get; set; }

        [JsonProperty("deliveryExpectedAtInMinutesBefore")]
        public int? DeliveryExpectedAtInMinutesBefore { get; set; }

        [JsonProperty("deliveryFeeAfter")]
        public double? DeliveryFeeAfter { get; set; }

        [JsonProperty("deliveryFeeBefore")]
        public double? DeliveryFeeBefore { get; set; }

        [JsonProperty("deliveryMessageAfter")]
        public string DeliveryMessageAfter { get; set; }

        [JsonProperty("deliveryMessageBefore")]
        public string DeliveryMessageBefore { get; set; }

        /// <summary>
        /// Address pairs share MonitoringServiceAddress, so an address change shows up when its
        /// string fields differ, for example FullAddress.
        /// </summary>
        [JsonProperty("destAddressAfter")]
        public MonitoringServiceAddress DestAddressAfter { get; set; }

        [JsonProperty("destAddressBefore")]
        public MonitoringServiceAddress DestAddressBefore { get; set; }

        [JsonProperty("destPhoneAfter")]
        public string DestPhoneAfter { get; set; }

        [JsonProperty("destPhoneBefore")]
        public string DestPhoneBefore { get; set; }

        [JsonProperty("distanceAfter")]
        public double? DistanceAfter { get; set; }

        [JsonProperty("distanceBefore")]
        public double? DistanceBefore { get; set; }

        [JsonProperty("distanceMultiplierAfter")]
        public double? DistanceMultiplierAfter { get; set; }

        [JsonProperty("distanceMultiplierBefore")]
        public double? DistanceMultiplierBefore { get; set; }

        /// <summary>
        /// A charge list is null when its key is absent and empty when the payload sends []. Code
        /// that sums or iterates it must handle both cases.
        /// </summary>
        [JsonProperty("extraChargesAfter")]
        public List<MonitoringServiceExtraChargeRes> ExtraChargesAfter { get; set; }

        [JsonProperty("extraChargesBefore")]
        public List<MonitoringServiceExtraChargeRes> ExtraChargesBefore { get; set; }

        [JsonProperty("hasPaymentHistoryAfter")]
        public bool? HasPaymentHistoryAfter { get; set; }

        [JsonProperty("hasPaymentHistoryBefore")]
        public bool? HasPaymentHistoryBefore { get; set; }

        [JsonProperty("monitoringPartnerAfter")]
        public MonitoringServicePartnerRes MonitoringPartnerAfter { get; set; }

        [JsonProperty("monitoringPartnerBefore")]
        public MonitoringServicePartnerRes MonitoringPartnerBefore { get; set; }

        /// <summary>
        /// Unpaired, so events for the same order can be grouped by this id.
        /// </summary>
        [JsonProperty("orderId")]
        public long? OrderId { get; set; }

        /// <summary>
        /// Statuses are plain strings. Equality with == is ordinal and case-sensitive, so "Done"
        /// and "done" differ.
        /// </summary>
        [JsonProperty("orderStatusAfter")]
        public string OrderStatusAfter { get; set; }

        [JsonProperty("orderStatusBefore")]
        public string OrderStatusBefore { get; set; }

        [JsonProperty("originAddressAfter")]
        public MonitoringServiceAddress OriginAddressAfter { get; set; }

        [JsonProperty("originAddressBefore")]
        public MonitoringServiceAddress OriginAddressBefore { get; set; }

        [JsonProperty("originNameAfter")]
        public string OriginNameAfter { get; set; }

        [JsonProperty("originNameBefore")]
        public string OriginNameBefore { get; set; }

        [JsonProperty("originPhoneAfter")]
        public string OriginPhoneAfter { get; set; }

        [JsonProperty("originPhoneBefore")]
        public string OriginPhoneBefore { get; set; }

        /// <summary>
        /// A single minute value, unlike the PickUpDelayInMinutesBefore and After pair further
        /// down.
        /// </summary>
        [JsonProperty("partnerPickupDelayAtInMinutes")]
        public int? PartnerPickupDelayAtInMinutes { get; set; }

        [JsonProperty("paymentFinishedAfter")]
        public bool? PaymentFinishedAfter { get; set; }

        [JsonProperty("paymentFinishedBefore")]
        public bool? PaymentFinishedBefore { get; set; }

        /// <summary>
        /// Payment lists follow the same rule as the charge lists: null when the key is absent,
        /// empty for [].
        /// </summary>
        [JsonProperty("paymentsAfter")]
        public List<MonitoringServicePaymentRes> PaymentsAfter { get; set; }

        [JsonProperty("paymentsBefore")]
        public List<MonitoringServicePaymentRes> PaymentsBefore { get; set; }

        [JsonProperty("pickUpDelayAfter")]
        public DateTime? PickUpDelayAfter { get; set; }

        [JsonProperty("pickUpDelayBefore")]
        public DateTime? PickUpDelayBefore { get; set; }

        [JsonProperty("pickUpDelayInMinutesAfter")]
        public int? PickUpDelayInMinutesAfter { get; set; }

        [JsonProperty("pickUpDelayInMinutesBefore")]
        public int? PickUpDelayInMinutesBefore { get; set; }

        /// <summary>
        /// These two times are unpaired and carry one value per event.
        /// </summary>
        [JsonProperty("pickupAvailableAt")]
        public DateTime? PickupAvailableAt { get; set; }

        [JsonProperty("cancelPickupAvailableAt")]
        public DateTime? CancelPickupAvailableAt { get; set; }

        [JsonProperty("primeDeliveryFeeAfter")]
        public double? PrimeDeliveryFeeAfter { get; set; }

        [JsonProperty("primeDeliveryFeeBefore")]
        public double? PrimeDeliveryFeeBefore { get; set; }

        /// <summary>
        /// Prime charges use their own element type, separate from MonitoringServiceExtraChargeRes.
        /// </summary>
        [JsonProperty("primeExtraChargesAfter")]
        public List<MonitoringServicePrimeExtraChargeRes> PrimeExtraChargesAfter { get; set; }

        [JsonProperty("primeExtraChargesBefore")]
        public List<MonitoringServicePrimeExtraChargeRes> PrimeExtraChargesBefore { get; set; }

        /// <summary>
        /// Two unpaired order numbers; each is null when the payload leaves it out.
        /// </summary>
        [JsonProperty("redeliveryOrderNumber")]
        public string RedeliveryOrderNumber { get; set; }

        [JsonProperty("redeliveryOriginOrderNumber")]
        public string RedeliveryOriginOrderNumber { get; set; }

        [JsonProperty("requestedPickUpAtAfter")]
        public DateTime? RequestedPickUpAtAfter { get; set; }

        [JsonProperty("requestedPickUpAtBefore")]
        public DateTime? RequestedPickUpAtBefore { get; set; }

        [JsonProperty("requestedPickUpDurationInMinutesAfter")]
        public int? RequestedPickUpDurationInMinutesAfter { get; set; }

        [JsonProperty("requestedPickUpDurationInMinutesBefore")]
        public int? RequestedPickUpDurationInMinutesBefore { get; set; }

        /// <summary>
        /// A single nullable flag, so null means no value was given, which is not the same as
        /// false.
        /// </summary>
        [JsonProperty("returnRequested")]
        public bool? ReturnRequested { get; set; }

        [JsonProperty("responsibleForFaultAfter")]
        public string ResponsibleForFaultAfter { get; set; }

        [JsonProperty("responsibleForFaultBefore")]
        public string ResponsibleForFaultBefore { get; set; }

        [JsonProperty("salesClassAfter")]
        public string SalesClassAfter { get; set; }

        [JsonProperty("salesClassBefore")]
        public string SalesClassBefore { get; set; }

        [JsonProperty("salesPartnerNameAfter")]
        public string SalesPartnerNameAfter { get; set; }

        [JsonProperty("salesPartnerNameBefore")]
        public string SalesPartnerNameBefore { get; set; }

        [JsonProperty("submittedAtAfter")]
        public DateTime? SubmittedAtAfter { get; set; }

        [JsonProperty("submittedAtBefore")]
        public DateTime? SubmittedAtBefore { get; set; }

        [JsonProperty("trackingNumberAfter")]
        public string TrackingNumberAfter { get; set; }

        [JsonProperty("trackingNumberBefore")]
        public string TrackingNumberBefore { get; set; }

        /// <summary>
        /// Type is a free string with no enum behind it, so a new value from the payload
        /// deserializes without error.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("user")]
        public MonitoringServiceUserRes User { get; set; }

        /// <summary>
        /// The JSON keys begin with "ralnolin"; keep them exactly as written to keep the mapping.
        /// </summary>
        [JsonProperty("ralnolinOrderNumberAfter")]
        public string RalnolinOrderNumberAfter { get; set; }

        [JsonProperty("ralnolinOrderNumberBefore")]
        public string RalnolinOrderNumberBefore { get; set; }

        /// <summary>
        /// Unpaired creation and cancellation times; each is null when the payload omits it.
        /// </summary>
        [JsonProperty("overloadExtraChargeCreatedAt")]
        public DateTime? OverloadExtraChargeCreatedAt { get; set; }

        [JsonProperty("overloadExtraChargeCanceledAt")]
        public DateTime? OverloadExtraChargeCanceledAt { get; set; }
    }
}
