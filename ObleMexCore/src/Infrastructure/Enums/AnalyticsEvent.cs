namespace ObleMex.Core.Infrastructure.Enums
{
    /// <summary>
    /// Analytics event categories. No member carries a Description, so GetLocalizedDescription
    /// gives the member name itself, and that name is the event name sent to GA4.
    /// </summary>
    public enum AnalyticsEvent
    {
        // 지도
        Map_AgentSelected,
        Map_AgentNameVisibleToggled,
        Map_AgentSearched,
        Map_AgentOrderSelected,
        Map_AssignmentCanceled,
        Map_OrderDropped,
        Map_MultiOrdersDropped,
        Map_OrderMoveToMapToggled,
        Map_OrderMoveToMapReceived,

        // 메인
        PickupDelaySet,
        HotKey_Refresh,
        WeatherExtraChargeEnabled,

        // 주문 / 모니터링
        Order_Update,
        Monitoring_AddedTab,
        Monitoring_FloatingTab,
        Monitoring_OrderStatusChanged,

        // 정산
        Accounting_Tab,
        Accounting_PartnerSearched,
        Accounting_AgentSearched,

        // 관리
        Management_Tab,
        Management_PartnerSearched,
        Management_OperatorSearched,
        Management_AgentSearched,
        Management_AgentManagement,
        Management_StoreSearched,

        // 설정
        Notice_Selected,
        Setting_UsePopupToggled,
        Setting_UseSoundToggled,
        Setting_SoundLevelChanged,
        Setting_PinAddressTypeChanged,

        // 목록
        ColumnEdit,
        LocalExcelExport,

        // M캐시
        MCash_HistoryClicked,
        MCash_Refund,
        MCash_Transfer,
        MCash_Adjustment,
        M캐시정책_정책검색,
        M캐시정책_엑셀다운로드,
    }
}
