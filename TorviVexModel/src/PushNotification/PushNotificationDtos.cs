/*
 * Newtonsoft.Json payloads for push notification messages: enforced assignment, mcash pending and
 * adjustment scheduler notices, order filtering, pickup delay, deposit updates and preemptive
 * assignment. Orders, users, filters and locations come from other model types. Nullable fields
 * can be absent, while non-nullable ones fall back to 0 or false when a key is missing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TorviVex.Model.Partner;

namespace TorviVex.Model.PushNotification;

public class EnforcedAssignmentConfirmMessageDto
{
    [JsonProperty("orders")]
    public List<OrderOriginDto> Orders { get; set; }

    [JsonProperty("modifiedBy")]
    public RalnolinUserDto ModifiedBy { get; set; }
}

public class EnforcedAssignmentMcashPendingMessageDto
{
    [JsonProperty("orderNumber")]
    public string OrderNumber { get; set; }
    [JsonProperty("partnerName")]
    public string PartnerName { get; set; }
    [JsonProperty("agentName")]
    public string AgentName { get; set; }
    [JsonProperty("storeName")]
    public string StoreName { get; set; }
    [JsonProperty("pendingAmount")]
    public long? PendingAmount { get; set; }
}

public class McashAdjustmentSchedulerMessageDto
{
    /// <summary>
    /// The property names drop the mcashAdjustment prefix that the JSON keys use, so search by the
    /// JSON key when tracing a field.
    /// </summary>
    [JsonProperty("mcashAdjustmentSchedulerId")]
    public long SchedulerId { get; set; }
    [JsonProperty("mcashAdjustmentType")]
    public string SchedulerType { get; set; }
    [JsonProperty("mcashAdjustmentName")]
    public string SchedulerName { get; set; }
    [JsonProperty("mcashAdjustmentStatus")]
    public string Status { get; set; }
    [JsonProperty("mcashAdjustmentSenderName")]
    public string SenderName { get; set; }
    [JsonProperty("createdByApplicantType")]
    public string CreatedByApplicantType { get; set; }
}

public class OrderFilteringMessageDto
{
    /// <summary>
    /// IsEnabled maps to the key enabled, and the two filter properties map to keys ending in Dto.
    /// </summary>
    [JsonProperty("enabled")]
    public bool? IsEnabled { get; set; }
    [JsonProperty("filterByPartnerDto")]
    public FilterByPartnerDto FilterByPartner { get; set; }
    [JsonProperty("filterByRegionDto")]
    public FilterByRegionDto FilterByRegion { get; set; }
}

public class OrderOriginDto
{
    [JsonProperty("id")]
    public long? Id { get; set; }
    [JsonProperty("originName")]
    public string OriginName { get; set; }

    [JsonProperty("origin")]
    public LocationDto Origin { get; set; }
}

public class PartnerPickupDelaySetMessageDto
{
    [JsonProperty("pickupDelayAtInMinutes")]
    public int? PickupDelayAtInMinutes { get; set; }

    [JsonProperty("pickupDelayReason")]
    public string PickupDelayReason { get; set; }
}

public class PaymentDepositUpdatedMessageDto
{
    /// <summary>
    /// The non-nullable PartnerId and Value read as 0 when the payload omits them, so a zero cannot
    /// be told apart from a missing field.
    /// </summary>
    [JsonProperty("partnerId")]
    public long PartnerId { get; set; }
    [JsonProperty("value")]
    public long Value { get; set; }
}

public class PreemptiveAssignmentMessageDto
{
    [JsonProperty("enabled")]
    public bool Enabled { get; set; }

    /// <summary>
    /// Enabled is a plain bool while Duration is int?, so Duration can be absent even when Enabled
    /// is true.
    /// </summary>
    [JsonProperty("duration")]
    public int? Duration { get; set; }
}

public class PreemptiveAssignmentPolicyMessageDto
{
    [JsonProperty("allowed")]
    public bool Allowed { get; set; }
}
