/*
 * Reasons a pickup can be delayed, each with a LocalizedEnum label key. Values are pinned 0 to 3
 * explicitly, so reordering the members leaves each name's number unchanged.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum PickupDelayReason
    {
        [LocalizedEnum("peak_time", NameResourceType = typeof(Properties.Resources))]
        PeakTime = 0,
        [LocalizedEnum("bad_weather", NameResourceType = typeof(Properties.Resources))]
        BadWeather = 1,
        [LocalizedEnum("partner_issue", NameResourceType = typeof(Properties.Resources))]
        PartnerIssue = 2,
        [LocalizedEnum("traffic_control", NameResourceType = typeof(Properties.Resources))]
        TrafficControl = 3
    }
}
