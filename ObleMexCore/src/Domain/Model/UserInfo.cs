using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// The signed-in manager. Which of AdminUser, Partner and Operator is filled depends on
    /// ManagerType; the Current* members pick the one that applies.
    /// </summary>
    public class UserInfo
    {
        public UserInfo(ManagerType? managerType, User adminUser, Operator @operator, Partner partner)
        {
            ManagerType = managerType;
            AdminUser = adminUser;
            Operator = @operator;
            Partner = partner;
        }

        public ManagerType? ManagerType { get; }
        public User AdminUser { get; }
        public Operator Operator { get; }
        public Partner Partner { get; }

        public bool IsStoreCheckEnabled { get; set; }   // 매장 조회 권한
        public bool IsStoreEditEnabled { get; set; }   // 매장 수정 권한
        public bool IsAgentEditEnabled { get; set; }   // 에이전트 수정 권한

        /// <summary>
        /// An operator works for the partner it belongs to; an admin has no current partner.
        /// </summary>
        public Partner CurrentPartner => ManagerType == Enums.ManagerType.OPERATOR ? Operator?.Partner : Partner;   // 현재 지사

        public User CurrentUser => ManagerType switch
        {
            Enums.ManagerType.ADMIN => AdminUser,
            Enums.ManagerType.OPERATOR => Operator?.User,
            _ => Partner?.User
        };   // 현재 로그인 계정

        public string CurrentUserNumber => ManagerType == Enums.ManagerType.OPERATOR ? Operator?.OperatorNumber : Partner?.Number;   // 지사/운영자 관리번호

        public bool IsAiDispatchEnabled => CurrentPartner?.IsAiDispatchEnabled == true;   // AI 배차 사용 지사

        public bool CurrentPartnerUsePartnerSubmitOrder => CurrentPartner?.UsePartnerSubmitOrder == true;

        public bool HasExtraChargePermission => ManagerType == Enums.ManagerType.PARTNER;   // 강제 배정 할증 권한

        /// <summary>
        /// An operator needs its own switch as well as the partner's.
        /// </summary>
        public bool HasPartnerSubmitOrderPermission => ManagerType switch
        {
            Enums.ManagerType.PARTNER => CurrentPartnerUsePartnerSubmitOrder,
            Enums.ManagerType.OPERATOR => CurrentPartnerUsePartnerSubmitOrder && Operator?.UsePartnerSubmitOrder == true,
            _ => false
        };   // 요청건 출발지 정보 입력 권한

        public bool HasPartnerToAgentNoticePermission => ManagerType switch
        {
            Enums.ManagerType.PARTNER => true,
            Enums.ManagerType.OPERATOR => Operator?.UsePartnerToAgentNotice == true,
            _ => false
        };   // 긴급공지 권한
    }
}
