/*
 * Holds the criteria of one order-monitoring search and turns them into the request sent for
 * orders. ToOrderFilter builds an OrderFilter from the keyword, dates, options, statuses and
 * partner mode. The request has no field for a destination address or town keyword, so Matches
 * applies those two options to the orders that come back, and MatchesLocally tells the caller when
 * that happens. Two instances count as equal when every criterion is equal, with both lists
 * compared through ContainsSameElements.
 */
namespace ObleMex.Core.Presentation.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;

/// <summary>
/// Value-style equality lets a caller tell whether the criteria have changed between two searches.
/// </summary>
public class MonitoringSearchInfo : IEquatable<MonitoringSearchInfo>
{
    public string SearchKeyword { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public MonitoringSearchOption? SearchOption { get; set; }
    public ClientChargePayTime? ClientChargePayTime { get; set; }
    public PaymentFinishedOption? PaymentFinishedOption { get; set; }
    public OrderTypeSearchOption? OrderTypeSearchOption { get; set; }
    /// <summary>
    /// Only code in the same assembly can set this option; others can only read it.
    /// </summary>
    public DeliveryTypeSearchOption? DeliveryTypeSearchOption { get; internal set; }
    /// <summary>
    /// ToOrderFilter copies this list with ToList, so later edits here leave an already built
    /// filter unchanged; a null list gives null Statuses.
    /// </summary>
    public List<OrderStatus> CheckedStatuses { get; set; }
    public bool SpcOptionalChecked { get; set; }
    public bool IsRealTimeMonitoring { get; set; }
    public bool IsEnforcedAssignmentNotConfirm { get; set; }
    public List<PartnerInfo> SelectedMonitoringPartners { get; set; }

    /// <summary>
    /// The `other == null` check goes through the overloaded operator below, which tests null
    /// without calling back into this method.
    /// </summary>
    public bool Equals(MonitoringSearchInfo other)
    {
        if (other == null) return false;

        return SearchKeyword == other.SearchKeyword
            && StartDate == other.StartDate
            && EndDate == other.EndDate
            && SearchOption == other.SearchOption
            && ClientChargePayTime == other.ClientChargePayTime
            && PaymentFinishedOption == other.PaymentFinishedOption
            && OrderTypeSearchOption == other.OrderTypeSearchOption
            && DeliveryTypeSearchOption == other.DeliveryTypeSearchOption
            && CheckedStatuses.ContainsSameElements(other.CheckedStatuses)
            && SpcOptionalChecked == other.SpcOptionalChecked
            && IsRealTimeMonitoring == other.IsRealTimeMonitoring
            && IsEnforcedAssignmentNotConfirm == other.IsEnforcedAssignmentNotConfirm
            && SelectedMonitoringPartners.ContainsSameElements(other.SelectedMonitoringPartners);
    }

    /// <summary>
    /// Builds the order search request of this search. The keyword goes to the one field its
    /// search option names; real-time monitoring searches the last day instead of the date range.
    /// Paging is left to the caller.
    /// </summary>
    public OrderFilter ToOrderFilter(MultiPartnerMonitoringOption multiPartnerMonitoringOption)
    {
        // A blank keyword is not sent.
        var keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword.Trim();
        // Each keyword field gets the trimmed keyword only when SearchOption names it; with
        // AgentName and " abc ", AgentName is "abc" and every other keyword field is null, while a
        // null, DestAddress or DestEupMyunDong option leaves all of them null.
        string KeywordOf(MonitoringSearchOption option) => SearchOption == option ? keyword : null;

        // LastDay and EnforcedAssignmentNotConfirm are true or null, never false. PaymentFinished
        // and DirectDelivery stay null when no option is chosen, and otherwise are true only for
        // Finished or DirectDelivery. Real-time monitoring drops both dates, and EndDate passes
        // through LastMillisecondsOfDay.
        return new OrderFilter
        {
            OrderNumber = KeywordOf(MonitoringSearchOption.OrderNumber),
            ApplicantClientName = KeywordOf(MonitoringSearchOption.ApplicantClientName),
            ApplicantPhone = KeywordOf(MonitoringSearchOption.ApplicantPhone),
            ApplicantName = KeywordOf(MonitoringSearchOption.ApplicantName),
            AgentNumber = KeywordOf(MonitoringSearchOption.AgentNumber),
            AgentName = KeywordOf(MonitoringSearchOption.AgentName),
            OriginPhone = KeywordOf(MonitoringSearchOption.OriginPhone),
            DestPhone = KeywordOf(MonitoringSearchOption.DestPhone),
            OriginAddress = KeywordOf(MonitoringSearchOption.OriginAddress),
            DestAddressBunjiNoOrBuildingNo = KeywordOf(MonitoringSearchOption.DestAddressBunjiNoOrBuildingNo),
            OriginCompanyName = KeywordOf(MonitoringSearchOption.OriginCompanyName),
            OperatorName = KeywordOf(MonitoringSearchOption.OperatorName),
            ManagementPartnerName = KeywordOf(MonitoringSearchOption.ManagementPartnerName),
            MonitoringPartnerName = KeywordOf(MonitoringSearchOption.MonitoringPartnerName),
            LastDay = IsRealTimeMonitoring ? true : null,
            StartDate = IsRealTimeMonitoring ? null : StartDate,
            EndDate = IsRealTimeMonitoring ? null : EndDate?.LastMillisecondsOfDay(),
            ClientChargePayTime = ClientChargePayTime,
            PaymentFinished = PaymentFinishedOption == null ? null : PaymentFinishedOption == Enums.PaymentFinishedOption.Finished,
            ApplicantOrderChannel = OrderTypeSearchOption,
            DirectDelivery = DeliveryTypeSearchOption == null ? null : DeliveryTypeSearchOption == Enums.DeliveryTypeSearchOption.DirectDelivery,
            Statuses = CheckedStatuses?.ToList(),
            // 선택배송 항목을 해제하면 선택배송 주문을 숨긴다.
            HideOptionalOrder = !SpcOptionalChecked,
            EnforcedAssignmentNotConfirm = IsEnforcedAssignmentNotConfirm ? true : null,
            MultiPartnerMonitoringOption = multiPartnerMonitoringOption,
        };
    }

    /// <summary>
    /// A destination address or town keyword is matched here, so the search must fetch all of
    /// its orders at once: a page could hold few matches and the next would never be asked for.
    /// </summary>
    public bool MatchesLocally => !string.IsNullOrWhiteSpace(SearchKeyword)
        && (SearchOption == MonitoringSearchOption.DestAddress || SearchOption == MonitoringSearchOption.DestEupMyunDong);

    /// <summary>
    /// The request has no destination address or town field, so those two options are matched
    /// here against the orders returned; every other option matches all orders.
    /// </summary>
    public bool Matches(Order order)
    {
        // This mirrors ToOrderFilter, which drops a blank keyword, so such a search keeps every
        // order.
        if (string.IsNullOrWhiteSpace(SearchKeyword))
            return true;

        // Trimmed the same way as in ToOrderFilter, so the request and this check use the same
        // keyword.
        var keyword = SearchKeyword.Trim();
        // An order with no destination location or address gives null here, and then neither
        // address option can match it.
        var address = order.DestLocation?.Address;

        switch (SearchOption)
        {
            // The order matches if any one of the three address forms contains the keyword; a null
            // form never matches, and string.Contains compares ordinally, so case must agree.
            case MonitoringSearchOption.DestAddress:
                return new[] { address?.BaseAddress, address?.BunjiAddress, address?.RoadAddress }
                    .Any(text => text?.Contains(keyword) == true);
            case MonitoringSearchOption.DestEupMyunDong:
                // A missing town name fails the match instead of throwing, because the
                // null-conditional call yields null and null is not true.
                return address?.EupMyunDong?.Contains(keyword) == true;
            default:
                // Every other option was already sent in the request, so no order is dropped here.
                return true;
        }
    }

    /// <summary>
    /// Null or any object that is not a MonitoringSearchInfo gives false; otherwise the typed
    /// Equals decides.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        MonitoringSearchInfo monitoringSearchInfo = obj as MonitoringSearchInfo;
        return monitoringSearchInfo != null && Equals(monitoringSearchInfo);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==(MonitoringSearchInfo filter1, MonitoringSearchInfo filter2)
    {
        // ReferenceEquals and `is null` avoid calling this operator again; two nulls are equal and
        // one null is unequal.
        if (ReferenceEquals(filter1, filter2)) return true;
        if (filter1 is null || filter2 is null) return false;

        return filter1.Equals(filter2);
    }

    public static bool operator !=(MonitoringSearchInfo filter1, MonitoringSearchInfo filter2)
    {
        // Defined as the negation of ==, so both operators always agree.
        return !(filter1 == filter2);
    }
}
