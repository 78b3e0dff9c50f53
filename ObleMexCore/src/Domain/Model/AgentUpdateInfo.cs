/*
 * Describes an agent update keyed by AgentId, where AgentId and EmploymentType always carry a
 * value. The other scalar fields are nullable and start as null, so a field left unassigned stays
 * distinguishable from one set to zero, false or an enum default.
 */
using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class AgentUpdateInfo
    {
        public long AgentId { get; set; }
        public long? PartnerId { get; set; } = null;
        public string Name { get; set; }
        public string Notes { get; set; }
        public long? PerformanceDepositAmount { get; set; } = null;
        public DateTime? JoinedAt { get; set; }
        public DateTime? LeftAt { get; set; }
        public DateTime? RetiredAt { get; set; }
        public EmploymentType EmploymentType { get; set; }
        public EmploymentStatus? EmploymentStatus { get; set; } = null;
        public int? LimitOrderCount { get; set; } = null;
        public bool? PurchasePermissionActivation { get; set; } = null;
        /// <summary>
        /// Held as a double; MetaData carries min and max values named for this amount, defaulting
        /// to 1 and 10000.
        /// </summary>
        public double? AgentPersonalExtraChargeAmount { get; set; } = null;
        public bool? AgentPersonalExtraChargeActive { get; set; } = null;
        public CriminalRecordCheckStatus? CriminalRecordCheckStatus { get; set; } = null;
    }
}
