using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// A courier's personal extra charge settings and totals, per order channel.
    /// </summary>
    public class AgentPersonalExtraChargeHistory
    {
        public string ApplicantOrderChannel { get; set; }   // 주문 출처
        public string AgentActivityName { get; set; }   // 활동명
        public string AgentPhoneNumber { get; set; }
        public int AgentAssignedStoreCount { get; set; }   // 배정 상점 수
        public double AgentPersonalExtraChargeAmount { get; set; }   // 개인 추가 할증금
        public double AgentPersonalExtraChargeTotalAmount { get; set; }   // 개인 추가 할증금 합계
        public bool AgentPersonalExtraChargeActive { get; set; }   // 개인 추가 할증금 사용 여부
        public EmploymentStatus? EmploymentStatus { get; set; }
    }
}
