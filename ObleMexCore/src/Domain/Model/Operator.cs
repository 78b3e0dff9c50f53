/*
 * Operator record linking a user, contact, address, bank account and partner, with employment
 * dates and status. The nullable flags turn individual features on or off for this operator:
 * multi-partner monitoring, store management, partner-submitted orders and partner notices.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class Operator
    {
        public long? Id { get; set; }
        public string OperatorNumber { get; set; }    // 관리번호
        public EmploymentStatus? EmploymentStatus { get; set; }
        public Address Address { get; set; }
        public Partner Partner { get; set; }
        public User User { get; set; }
        public Contact Contact { get; set; }
        public BankAccount BankAccount { get; set; }   // 정산계좌
        public System.DateTime? JoinedAt { get; set; }     // 입사일
        public System.DateTime? RetiredAt { get; set; }     // 탈퇴일
        public string Notes { get; set; }
        public System.DateTime? CreatedAt { get; set; }
        public System.DateTime? LeftAt { get; set; }     // 퇴사일
        public bool? IsCertificated { get; set; }  // 지사 인증 여부
        public bool? UseMultiPartnerMonitoring { get; set; }
        public bool? UseStoreManagement { get; set; } //매장관리지사 여부
        public bool? UsePartnerSubmitOrder { get; set; }	// 요청건 출발지 정보 입력 권한 
        public bool? UsePartnerToAgentNotice { get; set; }	// 간급공지 기능 사용 여부
    }
}
