/*
 * Carries the fields of a new courier as plain settable properties with no behaviour. Most members
 * are nullable or reference types and may be left unset.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// New courier registration request.
    /// </summary>
    public class AgentCreateInfo
    {
        /// <summary>
        /// Null when no branch is given.
        /// </summary>
        public long? PartnerId { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }   // 로그인 아이디
        public string Password { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Email { get; set; }
        public Address Address { get; set; }
        public string Notes { get; set; }
        public BankAccount BankAccount { get; set; }   // 정산계좌
        public DateTime? JoinedAt { get; set; }   // 입사일
        public DateTime? LeftAt { get; set; }   // 퇴사일
        public DateTime? RetiredAt { get; set; }   // 탈퇴일
        /// <summary>
        /// Unlike EmploymentStatus, this is not nullable. An unset value reads as the enum's
        /// default member, so it cannot be told apart from a deliberate choice of that member.
        /// </summary>
        public EmploymentType EmploymentType { get; set; }
        public EmploymentStatus? EmploymentStatus { get; set; }
        public long? PerformanceDepositAmount { get; set; }   // 성과물 보증금
        public bool? HasAccidentInsurance { get; set; }   // 고용보험 가입
        public bool? HasCargoInsurance { get; set; }   // 화물보험 가입
        public string DriverLicense { get; set; }   // 면허번호
        public string VehicleNumber { get; set; }
        public string VehicleType { get; set; }
        /// <summary>
        /// Null unless set, because the class creates no empty list.
        /// </summary>
        public List<string> HandlingCargoTypes { get; set; }
    }
}
