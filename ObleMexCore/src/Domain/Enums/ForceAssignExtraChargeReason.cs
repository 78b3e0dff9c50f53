/*
 * Lists three reasons. Each pairs a LocalizedEnum key in Resources with an upper-snake EnumMember
 * string, for example NotEnoughAgent as "NOT_ENOUGH_AGENT".
 */
using System.Runtime.Serialization;
using ObleMex.Core.Properties;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Domain.Enums
{
    public enum ForceAssignExtraChargeReason
    {
        /// <summary>
        /// This is the first member, value 0, so default(ForceAssignExtraChargeReason) is
        /// LongTimeUnassignedOrderResolve.
        /// </summary>
        [LocalizedEnum("extra_charge_reason_long_time_unassigned_order_resolve",
            NameResourceType = typeof(Resources))]
        [EnumMember(Value = "LONG_TIME_UNASSIGNED_ORDER_RESOLVE")]
        LongTimeUnassignedOrderResolve,

        [LocalizedEnum("extra_charge_reason_not_enough_agent",
            NameResourceType = typeof(Resources))]
        [EnumMember(Value = "NOT_ENOUGH_AGENT")]
        NotEnoughAgent,

        [LocalizedEnum("extra_charge_reason_hard_difficulty_region",
            NameResourceType = typeof(Resources))]
        [EnumMember(Value = "HARD_DIFFICULTY_REGION")]
        HardDifficultyRegion,
    }
}
