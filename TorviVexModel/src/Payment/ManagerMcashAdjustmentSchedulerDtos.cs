/*
 * Request and response shapes, serialized with Newtonsoft.Json, for creating and searching mcash
 * adjustment schedulers. A create request names one or more sender applicants, one receiver, and a
 * content block with the amount, installment count, start time and interval settings. Both the
 * create and the search responses return lists of McashAdjustmentSchedulerInfoDto, which adds
 * status, remaining amount and execution counters. A separate target-agents response lists agents,
 * each with a nested partner. Several C# names differ from their JSON keys, so the JsonProperty
 * string, not the property name, decides what goes over the wire.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Payment;

/// <summary>
/// Senders is a list while Receiver is a single applicant, and both use McashApplicantDto, which
/// pairs a user id with an applicant type string.
/// </summary>
public class ManagerMcashAdjustmentSchedulerCreateReq
{
    [JsonProperty("senders")]
    public List<McashApplicantDto> Senders { get; set; }

    [JsonProperty("receiver")]
    public McashApplicantDto Receiver { get; set; }

    [JsonProperty("schedulerContent")]
    public McashAdjustmentSchedulerContentDto SchedulerContent { get; set; }
}

public class McashAdjustmentSchedulerContentDto
{
    [JsonProperty("mainCategory")]
    public string MainCategory { get; set; }

    [JsonProperty("subCategory")]
    public string SubCategory { get; set; }

    [JsonProperty("schedulerTitle")]
    public string SchedulerTitle { get; set; }

    [JsonProperty("schedulerDescription")]
    public string SchedulerDescription { get; set; }

    /// <summary>
    /// The amount, count and start time are value types with no null state, so until they are set
    /// they hold 0, 0 and DateTime.MinValue.
    /// </summary>
    [JsonProperty("totalAdjustmentAmount")]
    public double TotalAdjustmentAmount { get; set; }

    [JsonProperty("installmentCount")]
    public int InstallmentCount { get; set; }

    [JsonProperty("startedAt")]
    public DateTime StartedAt { get; set; }

    /// <summary>
    /// Both intervals are plain strings, and the class itself does not choose between them or read
    /// their contents.
    /// </summary>
    [JsonProperty("monthlyInterval")]
    public string MonthlyInterval { get; set; }

    [JsonProperty("weeklyInterval")]
    public string WeeklyInterval { get; set; }
}

/// <summary>
/// Returns a list of scheduler infos rather than one record, so callers should not assume a single
/// created scheduler.
/// </summary>
public class ManagerMcashAdjustmentSchedulerCreateRes : BaseResponse
{
    [JsonProperty("mcashAdjustmentSchedulerInfos")]
    public List<McashAdjustmentSchedulerInfoDto> McashAdjustmentSchedulerInfos { get; set; }

}

/// <summary>
/// Agent record with its partner nested as McashAdjustmentSchedulerTargetPartnerDto; the ids are
/// non-nullable longs and read as 0 when a key is missing.
/// </summary>
public class McashAdjustmentSchedulerTargetAgentDto
{
    [JsonProperty("userId")]
    public long UserId { get; set; }

    [JsonProperty("username")]
    public string Username { get; set; }

    [JsonProperty("agentId")]
    public long AgentId { get; set; }

    [JsonProperty("agentName")]
    public string AgentName { get; set; }

    [JsonProperty("agentNumber")]
    public string AgentNumber { get; set; }

    [JsonProperty("joinedAt")]
    public DateTime JoinedAt { get; set; }

    [JsonProperty("employmentStatus")]
    public string EmploymentStatus { get; set; }

    [JsonProperty("partner")]
    public McashAdjustmentSchedulerTargetPartnerDto Partner { get; set; }
}
/// <summary>
/// The JSON key is targetAgents while the C# property is Agents.
/// </summary>
public class McashAdjustmentSchedulerTargetAgentsRes : BaseResponse
{
    [JsonProperty("targetAgents")]
    public List<McashAdjustmentSchedulerTargetAgentDto> Agents { get; set; }
}

public class McashAdjustmentSchedulerTargetPartnerDto
{
    [JsonProperty("userId")]
    public long UserId { get; set; }

    [JsonProperty("username")]
    public string Username { get; set; }

    [JsonProperty("partnerId")]
    public long PartnerId { get; set; }

    [JsonProperty("partnerName")]
    public string PartnerName { get; set; }

    [JsonProperty("partnerNumber")]
    public string PartnerNumber { get; set; }

}
/// <summary>
/// ApplicantUserId is a plain long, so it is 0 unless set; the other filters are nullable or
/// reference types and stay null when unused.
/// </summary>
public class ManagerMcashAdjustmentSchedulerSearchReq
{
    [JsonProperty("applicantUserId")]
    public long ApplicantUserId { get; set; }

    [JsonProperty("applicantType")]
    public string ApplicantType { get; set; }

    /// <summary>
    /// The C# names swap the word order of the JSON keys applicantIsSender and applicantIsReceiver,
    /// and null is kept distinct from false here.
    /// </summary>
    [JsonProperty("applicantIsSender")]
    public bool? IsApplicantSender { get; set; }

    [JsonProperty("applicantIsReceiver")]
    public bool? IsApplicantReceiver { get; set; }

    [JsonProperty("statuses")]
    public List<string> Statuses { get; set; }

    [JsonProperty("mainCategories")]
    public List<string> MainCategories { get; set; }

    [JsonProperty("startedAt")]
    public DateTime? StartedAt { get; set; }

    [JsonProperty("endedAt")]
    public DateTime? EndedAt { get; set; }

    [JsonProperty("schedulerName")]
    public string SchedulerName { get; set; }

    [JsonProperty("createdByName")]
    public string CreatedByName { get; set; }

    [JsonProperty("senderName")]
    public string SenderName { get; set; }

    [JsonProperty("receiverName")]
    public string ReceiverName { get; set; }

}
public class ManagerMcashAdjustmentSchedulerSearchRes : BaseResponse
{
    [JsonProperty("mcashAdjustmentSchedulerInfos")]
    public List<McashAdjustmentSchedulerInfoDto> McashAdjustmentSchedulerInfos { get; set; }
}

public class McashAdjustmentApplicantInfoDto
{
    [JsonProperty("applicantName")]
    public string ApplicantName { get; set; }

    [JsonProperty("applicantType")]
    public string ApplicantType { get; set; }

    [JsonProperty("applicantUserId")]
    public long ApplicantUserId { get; set; }

}
/// <summary>
/// Amounts are plain doubles here, unlike McashAdjustmentSchedulerDto in the entries DTOs, which
/// uses MoneyDto for its total.
/// </summary>
public class McashAdjustmentSchedulerInfoDto
{
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("senderInfo")]
    public McashAdjustmentApplicantInfoDto SenderInfo { get; set; }

    [JsonProperty("receiverInfo")]
    public McashAdjustmentApplicantInfoDto ReceiverInfo { get; set; }

    [JsonProperty("adjustmentType")]
    public string AdjustmentType { get; set; }

    [JsonProperty("schedulerStatus")]
    public string SchedulerStatus { get; set; }

    [JsonProperty("schedulerTitle")]
    public string SchedulerTitle { get; set; }

    [JsonProperty("schedulerDescription")]
    public string SchedulerDescription { get; set; }

    [JsonProperty("mainCategory")]
    public string MainCategory { get; set; }

    [JsonProperty("subCategory")]
    public string SubCategory { get; set; }

    [JsonProperty("totalAdjustmentAmount")]
    public double TotalAdjustmentAmount { get; set; }

    [JsonProperty("remainingAdjustmentAmount")]
    public double RemainingAdjustmentAmount { get; set; }

    [JsonProperty("installmentCount")]
    public int InstallmentCount { get; set; }

    [JsonProperty("executionCount")]
    public int ExecutionCount { get; set; }

    /// <summary>
    /// The execution and pending counters are ints, while the execution dates below are nullable,
    /// so any of those dates can be absent.
    /// </summary>
    [JsonProperty("pendingCount")]
    public int PendingCount { get; set; }

    [JsonProperty("startedAt")]
    public DateTime StartedAt { get; set; }

    [JsonProperty("createdAt")]
    public DateTime CreatedAt { get; set; }

    [JsonProperty("monthlyInterval")]
    public string MonthlyInterval { get; set; }

    [JsonProperty("weeklyInterval")]
    public string WeeklyInterval { get; set; }

    [JsonProperty("firstExecutionDate")]
    public DateTime? FirstExecutionDate { get; set; }

    [JsonProperty("nextExecutionDate")]
    public DateTime? NextExecutionDate { get; set; }

    [JsonProperty("lastExecutionDate")]
    public DateTime? LastExecutionDate { get; set; }

    [JsonProperty("acceptanceExpiredAt")]
    public DateTime? AcceptanceExpiredAt { get; set; }

    [JsonProperty("createdBy")]
    public string CreatedBy { get; set; }
}
public class McashApplicantDto
{
    [JsonProperty("mcashApplicantType")]
    public string McashApplicantType { get; set; }

    [JsonProperty("userId")]
    public long UserId { get; set; }
}
/// <summary>
/// ExistNewScheduler is nullable, so a missing key gives null, which is distinct from false.
/// </summary>
public class ManagerCheckNewAdjustmentSchedulerRes : BaseResponse
{
    [JsonProperty("existNewScheduler")]
    public bool? ExistNewScheduler { get; set; }
}
