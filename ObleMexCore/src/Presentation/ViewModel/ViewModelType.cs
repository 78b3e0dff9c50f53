namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// Identifies each screen passed to NavigateTo. Values follow declaration order from None = 0,
    /// so a new screen type should be appended at the end to keep every existing number unchanged.
    /// The trailing comments give the screen's purpose in the files' own wording; members without
    /// one are named only. Groups such as the Mcash adjustment screens and the assignment
    /// monitoring confirmations sit together, but their order carries no meaning beyond numbering.
    /// </summary>
    public enum ViewModelType
    {
        /// <summary>
        /// None is the default value and names no screen.
        /// </summary>
        None,                            // 없음
        Login,                           // 로그인
        Main,                            // 메인
        Monitoring,                      // 모니터링
        AgentMonitoring,                 // 배달원 모니터링
        Accounting,                      // 회계
        ExtraCharge,
        Management,                      // 파트너 및 담당자 관리
        Setting,                         // 운영 설정
        OrderDetail,                     // 주문 상세 정보
        PartnerManagement,               // 전체 파트너 관리
        OperatorManagement,              // 담당자 관리
        AgentAddition,                   // 비고객 배달원 추가
        AgentManagement,                 // 배달원 관리
        UnsharedTargetStores,            // 주문위치 비공개
        StoreManagement,                 // 가게 관리
        StoreMap,                        // 가게 이동
        StoreDeliveryMap,                // 재촉상세지도
        StoreDeliveryRequest,            // 배달 요청
        StoreDeliveryRequestTargetStores, // 재촉요청가게검색
        SearchAddress,                   // 주소 찾기
        SearchGeoAddress,                // 지오코딩된 주소 찾기
        OrderAssignment,                 // 배달원 배정
        MultiOrdersAssignment,           // 다중 배달원 배정
        OrderList,                       // 주문 리스트
        Announcement,                    // 공지사항
        ChangeOrderStatus,               // 배달 상태 변경
        OrderHistory,                    // 배달 이력
        McashTransaction,
        McashHistory,
        McashPendingHistory,
        Certification,                   // 사업자 등록 면허증
        Tip,
        DataGridColumnSetting,
        PrivacyAndTerms,
        McashAdjustmentSchedulers,       // 플랫폼 추가금 스케줄러 루트
        McashAdjustment,                 // 플랫폼 추가금 스케줄러
        McashAdjustmentTip,              // 플랫폼 추가금 상세
        McashAdjustmentTargetAgents,     // 플랫폼 추가금 수혜자
        ChangePassword,                  // 비밀번호 변경
        DeliveryGuide,                   // 지원체계 개선 안내
        StoreNotice,                     // 가게 공지사항
        AgentNotice,                     // 기사 공지사항
        OrderFiltering,                  // 배달원 모니터링 전용 주문 조회 창
        DestAddressChange,               // 배송지 정보 변경
        AgentAssignmentConfirmation,     // 배정 모니터링 : 배달원 배정 확인 창
        AgentUnassignmentConfirmation,   // 배정 모니터링 : 배달원 배정취소 확인 창
        PreemptiveAssignment,            // 배정 모니터링 : 선배정 추가 및 설정
        OverloadRequestDetail,           // 오버로드 요청 상세 정보
        OverloadRejectReasonInput,       // 오버로드 요청 거절 사유 입력
        OverloadPhotos,                  // 오버로드 요청 사진 보기
        PartnerSelectionForAdmin,        // (통합어드민) 파트너 선택
        /// <summary>
        /// Names no screen of its own; it marks a view (AgentMonitoringView) in its View attribute.
        /// </summary>
        Instance,
        McashAdjustmentSchedulerCreate   // 플랫폼 추가금 스케줄러 생성
    }
}
