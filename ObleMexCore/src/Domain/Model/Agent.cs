using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Courier record as exchanged with the server. Nearly every field is nullable, so an unset
    /// value stays distinguishable from false or zero.
    /// </summary>
    public class Agent
    {
        public long? Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }   // 관리번호
        public BankAccount VirtualAccount { get; set; }   // 가상계좌
        public BankAccount BankAccount { get; set; }   // 정산계좌
        public User User { get; set; }
        public Contact Contact { get; set; }
        public Partner Partner { get; set; }
        public Address Address { get; set; }
        public int? CurrentOrdersCount { get; set; }
        public System.DateTime? JoinedAt { get; set; }      // 입사일
        public System.DateTime? LeftAt { get; set; }        // 퇴사일
        public System.DateTime? RetiredAt { get; set; }        // 탈퇴일
        public bool? HasAccidentInsurance { get; set; }  // 고용보험 가입
        public bool? HasCargoInsurance { get; set; }  // 화물보험 가입
        public bool? HasCreditCardDongle { get; set; }        // 동글 수령 여부
        public string DriverLicense { get; set; }   // 면허번호(운전자번호)
        public string VehicleNumber { get; set; }
        public bool? IsCertificated { get; set; }
        public string CertId { get; set; }
        public string CertName { get; set; }
        public EmploymentType EmploymentType { get; set; }
        public EmploymentStatus? EmploymentStatus { get; set; }
        public AgentStatus? Status { get; set; }
        public LatLng LatLng { get; set; }
        public string Notes { get; set; }

        public System.DateTime? CreatedAt { get; set; }

        /// <summary>
        /// Internal cash balance, held as a double like the other amounts in this model.
        /// </summary>
        public double? McashAmount { get; set; }
        public McashWithdrawAllowStatus? McashWithdrawAllowStatus { get; set; }

        public bool? HasLimitOrderCountPolicy { get; set; }    // 건수제한 정책 사용
        /// <summary>
        /// Not nullable, so an absent value reads as false.
        /// </summary>
        public bool UseAgentPairingLimitOfPartner { get; set; }   // 지사의 에이전트 페어링 한도 수를 사용
        /// <summary>
        /// Used together with HasLimitOrderCountPolicy. A null count means no per-courier figure is
        /// set.
        /// </summary>
        public int? LimitOrderCount { get; set; }   // 건수제한
        public string PhotoUrl { get; set; }
        public string ContractTypeName { get; set; }     // 계약 유형명
        public bool? WithholdingTaxEnabled { get; set; }    // 원천세 적용
        public long? PerformanceDeposit { get; set; }   // 성과물 보증금
        public bool HasPurchasePermission { get; set; }   // 구입약품 출고 가능
        /// <summary>
        /// Applied only in combination with AgentPersonalExtraChargeActive.
        /// </summary>
        public double? AgentPersonalExtraChargeAmount { get; set; } // 에이전트 개인 추가 할증금
        public bool AgentPersonalExtraChargeActive { get; set; }  // 에이전트 개인 추가 할증금 사용 여부
        public CriminalRecordCheckStatus? CriminalRecordCheckStatus { get; set; } // 범죄 경력 조회 상태
    }
}
