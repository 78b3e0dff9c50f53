/*
 * Two filter options, serialized as "SUBMITTED" and "REQUESTED_PICKED_UP"; Submitted is the
 * default.
 */
using System.Runtime.Serialization;

namespace ObleMex.Core.Domain.Enums
{
    public enum OrderFilteringFilterOption
    {
        [EnumMember(Value = "SUBMITTED")] Submitted,
        [EnumMember(Value = "REQUESTED_PICKED_UP")] RequestedPickedUp,
    }
}
