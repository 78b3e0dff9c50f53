using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    /// <summary>
    /// No EnumMember attributes, so member names are the wire text and renaming one breaks
    /// matching.
    /// </summary>
    public enum McashAdjustmentStatus
    {
        /// <summary>
        /// UNSETTLED displays with the waiting resource, not a key named after the member.
        /// </summary>
        [LocalizedEnum("waiting", NameResourceType = typeof(Resources))]
        UNSETTLED,

        [LocalizedEnum("in_progress", NameResourceType = typeof(Resources))]
        IN_PROGRESS,

        [LocalizedEnum("complete", NameResourceType = typeof(Resources))]
        COMPLETED,

        [LocalizedEnum("stop_progress", NameResourceType = typeof(Resources))]
        STOPPED,

        [LocalizedEnum("decline", NameResourceType = typeof(Resources))]
        DECLINED,

        /// <summary>
        /// Sent in the push message when a scheduler is created and awaits the receiver.
        /// </summary>
        REQUESTED
    }
}
