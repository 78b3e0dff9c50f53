/*
 * Newtonsoft.Json shapes for manager mcash operations. They cover a paged entry search with
 * category, type, status and date filters; its response list of McashEntryDto; a withdrawal-fee
 * lookup; and transfer and withdrawal requests that carry a password and a MoneyDto amount.
 * McashAdjustmentSchedulerDto describes a scheduler from one applicant's side together with a
 * corresponding party, and it uses MoneyDto and nullable counters where
 * McashAdjustmentSchedulerInfoDto uses plain doubles and ints. All filter and paging fields are
 * nullable, so a search can leave any of them unset.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Payment;

/// <summary>
/// AllMainCategories and MainCategories are two independent lists under different JSON keys, and
/// this class does not relate one to the other.
/// </summary>
public class ManagerFindMcashEntriesReq
{
    [JsonProperty("allMainCategories")]
    public List<string> AllMainCategories { get; set; }

    [JsonProperty("applicantUserId")]
    public long? ApplicantUserId { get; set; }

    [JsonProperty("mainCategories")]
    public List<string> MainCategories { get; set; }

    [JsonProperty("entryTypes")]
    public List<string> EntryTypes { get; set; }

    [JsonProperty("statuses")]
    public List<string> Statuses { get; set; }

    [JsonProperty("startDate")]
    public DateTime? StartDate { get; set; }

    [JsonProperty("endDate")]
    public DateTime? EndDate { get; set; }

    [JsonProperty("sortBy")]
    public string SortBy { get; set; }

    /// <summary>
    /// Size and Page are nullable, and no default page or size is applied within this class when
    /// they are null.
    /// </summary>
    [JsonProperty("size")]
    public int? Size { get; set; }

    [JsonProperty("page")]
    public int? Page { get; set; }
}

/// <summary>
/// Adds the Entries list on top of PaginationResponse.
/// </summary>
public class ManagerFindMcashEntriesRes : PaginationResponse
{
    [JsonProperty("entries")]
    public List<McashEntryDto> Entries { get; set; }
}

public class ManagerGetMcashWithdrawalFeeRes : BaseResponse
{
    [JsonProperty("mcashWithdrawalFee")]
    public MoneyDto McashWithdrawalFee { get; set; }
}

/// <summary>
/// Three nullable recipient ids for agent, client and partner; the type allows any combination, so
/// the code that builds the request decides which to set.
/// </summary>
public class ManagerTransferMcashReq
{
    [JsonProperty("password")]
    public string Password { get; set; }

    [JsonProperty("amount")]
    public MoneyDto Amount { get; set; }

    [JsonProperty("toAgentId")]
    public long? ToAgentId { get; set; }

    [JsonProperty("toClientId")]
    public long? ToClientId { get; set; }

    [JsonProperty("toPartnerId")]
    public long? ToPartnerId { get; set; }
}

/// <summary>
/// Same password and MoneyDto amount pair as the transfer request, with no recipient.
/// </summary>
public class ManagerWithdrawMcashReq
{
    [JsonProperty("password")]
    public string Password { get; set; }

    [JsonProperty("amount")]
    public MoneyDto Amount { get; set; }
}

/// <summary>
/// The applicant fields describe one side and the corresponding fields the other, each with a name,
/// type and user id; PendingCount is a long? here, while ExecutionCount and InstallmentCount are
/// int?.
/// </summary>
public class McashAdjustmentSchedulerDto
{
    [JsonProperty("adjustmentType")]
    public string AdjustmentType { get; set; }

    [JsonProperty("applicantName")]
    public string ApplicantName { get; set; }

    [JsonProperty("applicantType")]
    public string ApplicantType { get; set; }

    [JsonProperty("applicantUserId")]
    public long? ApplicantUserId { get; set; }

    [JsonProperty("correspondingName")]
    public string CorrespondingName { get; set; }

    [JsonProperty("correspondingType")]
    public string CorrespondingType { get; set; }

    [JsonProperty("correspondingUserId")]
    public long? CorrespondingUserId { get; set; }

    [JsonProperty("createdByName")]
    public string CreatedByName { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("executionCount")]
    public int? ExecutionCount { get; set; }

    [JsonProperty("firstExecutionDate")]
    public DateTime? FirstExecutionDate { get; set; }

    [JsonProperty("id")]
    public long? Id { get; set; }

    [JsonProperty("installmentCount")]
    public int? InstallmentCount { get; set; }

    [JsonProperty("lastExecutionDate")]
    public DateTime? LastExecutionDate { get; set; }

    [JsonProperty("mainCategory")]
    public string MainCategory { get; set; }

    [JsonProperty("memo")]
    public string Memo { get; set; }

    [JsonProperty("monthlyInterval")]
    public string MonthlyInterval { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("nextExecutionDate")]
    public DateTime? NextExecutionDate { get; set; }

    [JsonProperty("pendingCount")]
    public long? PendingCount { get; set; }

    [JsonProperty("schedulerStatus")]
    public string SchedulerStatus { get; set; }

    [JsonProperty("startedAt")]
    public DateTime? StartedAt { get; set; }

    [JsonProperty("subCategory")]
    public string SubCategory { get; set; }

    [JsonProperty("totalAdjustmentAmount")]
    public MoneyDto TotalAdjustmentAmount { get; set; }

    [JsonProperty("weeklyInterval")]
    public string WeeklyInterval { get; set; }
}

/// <summary>
/// CreatedAt and TransactionCompletedAt are both nullable, so an entry can carry a creation time
/// without a completion time.
/// </summary>
public class McashEntryDto
{
    [JsonProperty("amount")]
    public MoneyDto Amount { get; set; }

    [JsonProperty("applicantName")]
    public string ApplicantName { get; set; }

    [JsonProperty("correspondingName")]
    public string CorrespondingName { get; set; }

    [JsonProperty("createdAt")]
    public DateTime? CreatedAt { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("entryType")]
    public string EntryType { get; set; }

    [JsonProperty("mainCategory")]
    public string MainCategory { get; set; }

    [JsonProperty("referenceNumber")]
    public string ReferenceNumber { get; set; }

    [JsonProperty("requesterUsername")]
    public string RequesterUsername { get; set; }

    [JsonProperty("status")]
    public string Status { get; set; }

    [JsonProperty("subCategory")]
    public string SubCategory { get; set; }

    [JsonProperty("transactionCompletedAt")]
    public DateTime? TransactionCompletedAt { get; set; }
}
