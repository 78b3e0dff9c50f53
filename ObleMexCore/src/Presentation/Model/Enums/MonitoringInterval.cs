using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 모니터링 조회 간격
    /// </summary>
    public enum MonitoringInterval
    {
        // 수동
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_MANUAL", NameResourceType = typeof(Properties.Resources))]
        Manual = 0,
        // 5초
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_SECOND_5", NameResourceType = typeof(Properties.Resources))]
        Every5Seconds = 5,
        // 7초
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_SECOND_7", NameResourceType = typeof(Properties.Resources))]
        Every7Seconds = 7,
        // 10초
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_SECOND_10", NameResourceType = typeof(Properties.Resources))]
        Every10Seconds = 10,
        // 15초
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_SECOND_15", NameResourceType = typeof(Properties.Resources))]
        Every15Seconds = 15,
        // 20초
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_SECOND_20", NameResourceType = typeof(Properties.Resources))]
        Every20Seconds = 20,
        // 30초
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_SECOND_30", NameResourceType = typeof(Properties.Resources))]
        Every30Seconds = 30,
        // 1분
        [LocalizedEnum("MONITORING_INTERVAL_OPTION_SECOND_60", NameResourceType = typeof(Properties.Resources))]
        EveryMinute = 60
    }
}
