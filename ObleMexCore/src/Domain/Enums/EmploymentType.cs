/*
 * Employment types with upper snake case EnumMember text and no localized label, unlike
 * EmploymentStatus.
 */
using System.Runtime.Serialization;

namespace ObleMex.Core.Domain.Enums
{
    public enum EmploymentType
    {
        [EnumMember(Value = "FULL_TIME")] FullTime,
        [EnumMember(Value = "PART_TIME")] PartTime,
        [EnumMember(Value = "RALNOLIN_FRIENDS")] RalnolinFriends,
        [EnumMember(Value = "DIRECTLY_EMPLOYED")] DirectlyEmployed
    }
}
