/*
 * Maps an mcash adjustment scheduler push-notification payload onto a plain object with
 * Newtonsoft.Json. The JSON names differ from the C# names: "mcashAdjustmentType" fills
 * SchedulerType, for example. Status is not nullable, so a payload without it leaves the enum's
 * default value.
 */
using Newtonsoft.Json;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.PushNotification
{
    public class McashAdjustmentSchedulerMessage
    {
        [JsonProperty("mcashAdjustmentType")]
        public string? SchedulerType { get; set; }

        [JsonProperty("mcashAdjustmentName")]
        public string? SchedulerName { get; set; }

        [JsonProperty("mcashAdjustmentStatus")]
        public McashAdjustmentStatus Status { get; set; }

        [JsonProperty("mcashAdjustmentSenderName")]
        public string? SenderName { get; set; }

        [JsonProperty("createdByApplicantType")]
        public McashApplicantType? CreatedByApplicantType { get; set; }
    }
}
