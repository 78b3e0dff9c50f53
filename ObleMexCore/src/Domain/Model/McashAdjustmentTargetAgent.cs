/*
 * An agent that an Mcash adjustment can target, with user and agent identifiers, join date,
 * employment status and its Partner record.
 */
using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class McashAdjustmentTargetAgent
    {
        public long UserId { get; set; }
        public string UserName { get; set; }
        public long AgentId { get; set; }
        public string AgentName { get; set; }
        public string AgentNumber { get; set; }
        public DateTime JoinedAt { get; set; }
        public EmploymentStatus EmploymentStatus { get; set; }
        public McashAdjustmentTargetPartner Partner { get; set; }
    }
}
