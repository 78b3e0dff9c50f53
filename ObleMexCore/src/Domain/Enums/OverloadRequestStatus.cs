/*
 * Defines the statuses of an overload request, each pairing an EnumMember wire value for
 * serialization with a LocalizedEnum resource key for display text.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    /// <summary>
    /// Wire values differ from the display keys, such as APPROVED shown with accept.
    /// </summary>
    public enum OverloadRequestStatus
    {
        /// <summary>
        /// Awaiting uses the same waiting display key as McashAdjustmentStatus.UNSETTLED, so both
        /// show the same text.
        /// </summary>
        [LocalizedEnum("waiting", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "AWAITING")]
        Awaiting,

        [LocalizedEnum("accept", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "APPROVED")]
        Approved,

        [LocalizedEnum("reject", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "REJECTED")]
        Rejected,

        [LocalizedEnum("cancel", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "CANCELED")]
        Canceled,

        /// <summary>
        /// Paid displays with the paymentmade resource key.
        /// </summary>
        [LocalizedEnum("paymentmade", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "PAID")]
        Paid,
    }
}
