/*
 * None (0) has no EnumMember string; FullTime and PartTime serialize in upper snake case.
 */
using System.Runtime.Serialization;

namespace ObleMex.Core.Domain.Enums
{
    public enum OrderExposureType
    {
        None,
        [EnumMember(Value = "FULL_TIME")] FullTime,
        [EnumMember(Value = "PART_TIME")] PartTime
    }
}
