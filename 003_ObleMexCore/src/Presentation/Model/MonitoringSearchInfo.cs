namespace ObleMex.Core.Presentation.Model;

using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;

public class MonitoringSearchInfo : IEquatable<MonitoringSearchInfo>
{
    public string SearchKeyword { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public MonitoringSearchOption? SearchOption { get; set; }
    public ClientChargePayTime? ClientChargePayTime { get; set; }
    public PaymentFinishedOption? PaymentFinishedOption { get; set; }
    public OrderTypeSearchOption? OrderTypeSearchOption { get; set; }
    public DeliveryTypeSearchOption? DeliveryTypeSearchOption { get; internal set; }
    public List<OrderStatus> CheckedStatuses { get; set; }
    public bool SpcOptionalChecked { get; set; }
    public bool IsRealTimeMonitoring { get; set; }
    public bool IsEnforcedAssignmentNotConfirm { get; set; }
    public List<PartnerInfo> SelectedMonitoringPartners { get; set; }

    public bool Equals(MonitoringSearchInfo other)
    {
        // The overloaded == only returns true here when other is actually null, so this does not
        // recurse.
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

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        MonitoringSearchInfo monitoringSearchInfo = obj as MonitoringSearchInfo;
        // The "as" cast yields null for any other type, so such objects are never equal.
        return monitoringSearchInfo != null && Equals(monitoringSearchInfo);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==(MonitoringSearchInfo filter1, MonitoringSearchInfo filter2)
    {
        // Both null, or the same instance, counts as equal before any property is compared.
        if (ReferenceEquals(filter1, filter2)) return true;
        // Uses "is null" rather than == so the check does not re-enter this operator and recurse.
        if (filter1 is null || filter2 is null) return false;

        return filter1.Equals(filter2);
    }

    public static bool operator !=(MonitoringSearchInfo filter1, MonitoringSearchInfo filter2)
    {
        return !(filter1 == filter2);
    }
}
