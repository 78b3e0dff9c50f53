/*
 * Criteria for querying orders in which every field is nullable or a reference, so each can be
 * left unset. It covers applicant, agent, operator and partner names and ids, origin and
 * destination contact fields, a general date range and a delivery date range, a status list,
 * payment and delivery flags, and paging by page and size or by offset.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class OrderFilter
    {
        public long? AgentId { get; set; }
        public string AgentName { get; set; }
        public string AgentNumber { get; set; }
        public string ApplicantClientName { get; set; }
        public string ApplicantName { get; set; }
        public string ApplicantPhone { get; set; }
        public ClientChargePayTime? ClientChargePayTime { get; set; }
        public DateTime? DeliveredAtEndDate { get; set; }
        public DateTime? DeliveredAtStartDate { get; set; }
        public string DeliveryFeePayTime { get; set; }
        public string DestAddressBunjiNoOrBuildingNo { get; set; }
        public string DestPhone { get; set; }
        public OrderTypeSearchOption? ApplicantOrderChannel { get; set; }
        public bool? HideOptionalOrder { get; set; }
        public bool? DirectDelivery { get; set; }
        public DateTime? EndDate { get; set; }
        public bool? EnforcedAssignmentNotConfirm { get; set; }
        public bool? LastDay { get; set; }
        public long? ManagementPartnerId { get; set; }
        public string ManagementPartnerName { get; set; }
        public long? MonitoringPartnerId { get; set; }
        public string MonitoringPartnerName { get; set; }
        public int? Offset { get; set; }
        public string OperatorName { get; set; }
        /// <summary>
        /// Holds nullable ids, so entries in the list may themselves be null.
        /// </summary>
        public List<long?> OrderIds { get; set; }
        public string OrderNumber { get; set; }
        public string OriginAddress { get; set; }
        public string OriginCompanyName { get; set; }
        public string OriginPhone { get; set; }
        public int? Page { get; set; }
        public string PayMethod { get; set; }
        public bool? PaymentFinished { get; set; }
        public bool? PickupDelayPossible { get; set; }
        public int? Size { get; set; }
        public DateTime? StartDate { get; set; }
        public List<OrderStatus> Statuses { get; set; }
        /// <summary>
        /// Same option type used by OperatorFilter and PartnerStatsFilter; its IsUsedButNotSelected
        /// flags monitoring switched on with no partners chosen.
        /// </summary>
        public MultiPartnerMonitoringOption MultiPartnerMonitoringOption { get; set; }
    }
}
