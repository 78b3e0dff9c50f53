using System.Collections.Generic;
using System.Threading.Tasks;
using TorviVex.Model;
using TorviVex.Model.Overload;
using TorviVex.Model.Partner;

namespace TorviVex.Api.Interface
{
    public interface IPartnerApi
    {
        /// <summary>
        ///     관리자 - 파트너 맥캐시 정산 정보 (맥캐시 잔액, 정산될 차수 및 예정 금액, 정산된 차수 및 최근 정산일)
        /// </summary>
        Task<AdminListPartnerMcashPendingRes> ListPartnerMcashPendingAsync(long? partnerId, int page, int size);

        /// <summary>
        ///     담당자 - 파트너 맥캐시 정산 정보 (맥캐시 잔액, 정산될 차수 및 예정 금액, 정산된 차수 및 최근 정산일)
        /// </summary>
        Task<ManagerListPartnerMcashPendingRes> ListPartnerMcashPendingAsync(int page, int size);

        /// <summary>
        ///     담당자 - 파트너 소속 배달대행원 목록 조회(기간 설정 및 주문 상태 포함 조회)
        /// </summary>
        Task<PartnerAgentsWithOrderCountRes> AgentsWithOrderCountAsync(long? partnerId,
            string agentName,
            IEnumerable<string> agentOrderStatuses,
            IEnumerable<string> statuses,
            bool? otherPartnerAgent,
            IEnumerable<long> monitoringPartnerIds);

        /// <summary>
        /// The counterpart of SetPickupDelayTimeAsync. It takes no partner argument and returns the
        /// same TimeLimitResponse type, so the server decides whose delay is cleared.
        /// </summary>
        Task<TimeLimitResponse> UnsetPickupDelayTimeAsync();

        /// <summary>
        ///     배달원 추가 메뉴
        /// </summary>
        Task<ManagerAddAgentRes> AddAgentAsync(ManagerAddAgentReq req);

        /// <summary>
        ///     운영자 추가
        /// </summary>
        Task<ManagerAddOperatorRes> AddOperatorAsync(ManagerAddOperatorReq req);

        /// <summary>
        ///     담당자 - 비밀번호 변경
        /// </summary>
        Task<ManagerChangePasswordRes> ChangePasswordAsync(ManagerChangePasswordReq req);

        /// <summary>
        ///     아이디 중복확인
        /// </summary>
        Task<ManagerCheckUsernameRes> CheckUsernameAsync(ManagerCheckUsernameReq req);

        /// <summary>
        ///     특별정산 취소
        /// </summary>
        Task<BaseResponse> DisableWeatherExtraChargeAsync(ManagerDisableWeatherExtraChargeReq req);

        /// <summary>
        ///     특별정산 실행
        /// </summary>
        Task<BaseResponse> EnableWeatherExtraChargeAsync(ManagerEnableWeatherExtraChargeReq req);

        /// <summary>
        ///     배달원 정보 조회
        /// </summary>
        Task<ManagerFindAgentsRes> FindAgentsAsync(ManagerFindAgentsReq req);

        /// <summary>
        ///     담당자 - 공지사항 목록 조회
        /// </summary>
        Task<ManagerFindAnnouncementsRes> FindAnnouncementsAsync(int page, int size);

        /// <summary>
        ///     운영자 조회
        /// </summary>
        Task<ManagerFindOperatorsRes> FindOperatorsAsync(ManagerFindOperatorsReq req);

        /// <summary>
        ///     업체 정보 조회
        /// </summary>
        Task<ManagerFindPartnersRes> FindPartnersAsync(ManagerFindPartnersReq req);

        /// <summary>
        ///     특별정산 이력 조회
        /// </summary>
        Task<ManagerFindWeatherExtraChargeHistoryRes> FindWeatherExtraChargeHistoryAsync(
            ManagerFindWeatherExtraChargeHistoryReq req);

        /// <summary>
        ///     관리자 - 은행코드 목록 조회
        /// </summary>
        Task<ManagerGetBanksRes> GetBanksAsync();

        /// <summary>
        ///     담당자 정보 조회
        /// </summary>
        Task<ManagerGetInfoRes> GetInfoAsync();

        /// <summary>
        ///     운영자 - 맥캐시 정보 조회
        /// </summary>
        Task<ManagerGetMcashRes> GetMcashAsync();

        /// <summary>
        ///     운영자 - 맥캐시 출금 가능 여부 조회
        /// </summary>
        Task<ManagerGetMcashWithdrawAllowStatusRes> GetMcashWithdrawalStatusAsync();

        /// <summary>
        ///     운영자 상세조회
        /// </summary>
        Task<ManagerGetOperatorDetailRes> GetOperatorDetailAsync(long? operatorId);

        /// <summary>
        /// 기사순번 멀티 파트너 상세조회
        /// </summary>
        Task<ManagerFindPartnersRes> GetMultiPartnersDetailAsync(long? basePartnerId, IEnumerable<long> monitoringPartnerIds);

        /// <summary>
        ///     Pubnub 정보 조회
        /// </summary>
        Task<ManagerGetPubnubRes> GetPubnubAsync();

        /// <summary>
        ///     담당자 상세 조회
        /// </summary>
        Task<ManagerGetUserRes> GetUserAsync();

        /// <summary>
        ///     기상특보 설정 조회
        /// </summary>
        Task<ManagerGetWeatherExtraChargePolicyRes> GetWeatherExtraChargePolicyAsync(long? partnerId);

        /// <summary>
        ///     특별정산 적용공간 확인
        /// </summary>
        Task<ManagerIsWeatherExtraChargeEnabledRes> IsWeatherExtraChargeEnabledAsync(long? partnerId);

        /// <summary>
        ///     기사정산 목록 조회
        /// </summary>
        Task<ManagerListAgentMcashPendingRes> ListAgentMcashPendingAsync(ManagerListAgentMcashPendingReq req);

        /// <summary>
        ///     기사별 실적 조회
        /// </summary>
        Task<ManagerListAgentStatsRes> ListAgentStatsAsync(ManagerListAgentStatsReq req);

        /// <summary>
        ///     보고서 조회
        /// </summary>
        Task<ManagerListPartnerStatsRes> ListPartnerStatsAsync(ManagerListPartnerStatsReq req);

        /// <summary>
        ///     담당자 - 공지사항 읽음 처리
        /// </summary>
        Task<ManagerMarkAnnouncementReadRes> MarkAnnouncementReadAsync(long? announcementId);

        /// <summary>
        ///     배달원 삭제 메뉴
        /// </summary>
        Task<BaseResponse> RemoveAgentAsync(long? agentId);

        /// <summary>
        ///     담당자 - 공개 공지사항 삭제
        /// </summary>
        Task<BaseResponse> RemoveAnnouncementAsync(long? announcementId);

        /// <summary>
        ///     운영자 삭제
        /// </summary>
        Task<BaseResponse> RemoveOperatorAsync(long? operatorId);

        /// <summary>
        ///     업체 삭제
        /// </summary>
        Task<BaseResponse> RemovePartnerAsync(long? partnerId);

        /// <summary>
        ///     공개 공지사항 등록
        /// </summary>
        Task<ManagerSendAnnouncementRes> SendAnnouncementAsync(ManagerSendAnnouncementReq req);

        /// <summary>
        ///     파트너 픽업 유예 시간 설정
        /// </summary>
        Task<TimeLimitResponse> SetPickupDelayTimeAsync(ManagerPickupDelayTimeReq req);

        /// <summary>
        ///     실명인증 수정
        /// </summary>
        Task<ManagerUpdateCertificationRes> UpdateCertificationAsync(ManagerUpdateCertificationReq req);

        /// <summary>
        ///     운영자 수정
        /// </summary>
        Task<ManagerUpdateOperatorRes> UpdateOperatorAsync(ManagerUpdateOperatorReq req);

        /// <summary>
        ///     업체 수정
        /// </summary>
        Task<ManagerUpdatePartnerRes> UpdatePartnerAsync(ManagerUpdatePartnerReq req);

        /// <summary>
        ///     기사순번 멀티 파트너 업체 목록 조회
        /// </summary>
        Task<FindMultiPartnerMonitoringRes> GetMultiPartnersAsync(bool isAddableMyPartnerInFirst);

        /// <summary>
        ///     기사순번 멀티 파트너 가능 여부 확인
        /// </summary>
        Task<CheckMultiPartnerActivatedRes> CheckMultiPartnerActivatedAsync(long partnerId);
        /// <summary>
        ///     특별 정산 추가 가능 여부 확인
        /// </summary>
        Task<BaseResponse> GetCheckAddibleExtraChargeAsync(long partnerId, long orderId);

        /// <summary>
        ///     과적 요청 승인
        /// </summary>
        Task<BaseResponse> ApproveOverloadRequestAsync(long requestId);

        /// <summary>
        ///     과적 요청 거절
        /// </summary>
        Task<BaseResponse> RejectOverloadRequestAsync(long requestId, string decisionReason);

        /// <summary>
        ///     배달원 수정
        /// </summary>
        Task<ManagerUpdateAgentRes> UpdateAgentAsync(long agentId, ManagerUpdateAgentReq req);

        /// <summary>
        ///     배달원 미공유업체 수정
        /// </summary>
        Task<ManagerUpdateAgentUnsharedStoresRes> UpdateAgentUnsharedStoresAsync(long agentId,
            ManagerUpdateAgentUnsharedStoresReq req);

        /// <summary>
        ///     배달원 미공유업체 조회
        /// </summary>
        Task<ManagerGetAgentUnsharedStoresRes> GetAgentUnsharedStoresAsync(long agentId);

        /// <summary>
        ///     가맹점 전체 공지사항 작성
        /// </summary>
        Task<BaseResponse> SendNoticeToStoreAsync(ManagerNoticeToStoreReq req, long? partnerId);

        /// <summary>
        ///     배달원 전체 공지사항 작성
        /// </summary>
        Task<BaseResponse> SendNoticeToAgentAsync(ManagerNoticeToAgentReq req, long partnerId);

        /// <summary>
        /// 파트너 오더 필터링 정책 조회
        /// </summary>
        Task<OrderFilteringRes> FindOrderFilteringPolicyAsync(long? partnerId);

        /// <summary>
        /// 담당자 - 파트너 오더 필터링 정책 수정
        /// </summary>
        Task<OrderFilteringRes> UpdateOrderFilteringPolicyAsync(OrderFilteringReq req, long? partnerId);
	    
        /// <summary>
        /// 파트너 실기사 수량 조회
        /// </summary>
        Task<ManagerGetPaymentDepositRes> GetPaymentDepositAsync(long partnerId);

        /// <summary>
        /// 배달원 최근 평균 운행 건수 조회 
        /// </summary>
        Task<ManagerGetPerformanceDepositRes> GetAgentPerformanceDepositAsync(long agentId);

        /// <summary>
        /// 파트너 최근 평균 운행 건수 조회 
        /// </summary>
        Task<ManagerPartnerPerformanceDepositRes> GetPartnerPerformanceDepositAsync(long partnerId);
        /// <summary>
        /// 파트너 선착순 배차 설정 조회
        /// </summary>
        Task<ManagerFindPreemptAssignmentPolicyRes> GetPreemptAssignmentPolicyAsync(long partnerId);

	    /// <summary>
        /// 파트너 선착순 배차 대기 중인 주문 현황 조회
        /// </summary>
        Task<ManagerFindPreemptAssignmentRes> GetPreemptAssignmentAsync(long partnerId);

        /// <summary>
        /// 파트너 선착순 배차 설정 저장
        /// </summary>
        Task<ManagerSavePreemptAssignmentRes> UpdatePreemptAssignmentAsync(ManagerEnablePreemptAssignmentReq req);
        
        /// <summary>
        /// 파트너 배달원 구매 권한 수정 정책 조회
        /// </summary>
        Task<AgentPurchasePermissionEditPolicyRes> GetAgentPurchasePermissionEditPolicyAsync(long partnerId);
        
        /// <summary>
        ///     파트너 배정 회피 정책 조회
        /// </summary>
        Task<FindPartnerAgentGiveUpPolicyRes> GetAgentGiveUpPolicyAsync(object partnerId);

        /// <summary>
        /// 파트너 화주 목록 조회
        /// </summary>
        Task<CargoOwnersRes> GetCargoOwnersAsync(long partnerId);
        
        /// <summary>
        /// 화주 선택 이력 조회
        /// </summary>
        Task<CargoOwnersHistoriesRes> FindCargoOwnersHistoriesAsync(CargoOwnersHistoriesReq req);
        
        /// <summary>
        /// 과적 요청 목록 조회
        /// </summary>
        Task<FindOverloadRequestListRes> FindOverloadRequestListAsync(FindOverloadRequestListReq req);

        /// <summary>
        /// 과적 요청 상세 조회
        /// </summary>
        Task<GetOverloadRequestRes> GetOverloadRequestAsync(long requestId);
        
        /// <summary>
        /// 과적 요청 답변 대기 건수 조회
        /// </summary>
        Task<GetOverloadRequestAwaitingCountRes> GetOverloadRequestAwaitingCountAsync();

        /// <summary>
        /// 과적 요청 API에 필수 값 조회
        /// </summary>
        Task<MetaDataRes> GetMetaDataAsync();
    }
}
