/*
 * Criminal record check states, each with upper snake case EnumMember text and a Resources label
 * supplied through LocalizedEnum.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum CriminalRecordCheckStatus
    {
        /// <summary>
        /// Label keys do not follow member names: Unregistered uses the awaiting resource, Pending
        /// uses pending2 and Excluded uses excluded_target.
        /// </summary>
        [LocalizedEnum(nameof(Resources.awaiting), NameResourceType = typeof(Resources)), EnumMember(Value = "UNREGISTERED")]
        Unregistered,
        
		[LocalizedEnum(nameof(Resources.pending2), NameResourceType = typeof(Resources)), EnumMember(Value = "PENDING")]
		Pending,

        [LocalizedEnum(nameof(Resources.approved), NameResourceType = typeof(Resources)), EnumMember(Value = "APPROVED")]
        Approved,

		[LocalizedEnum(nameof(Resources.reject), NameResourceType = typeof(Resources)), EnumMember(Value = "REJECTED")]
		Rejected,

		[LocalizedEnum(nameof(Resources.excluded_target), NameResourceType = typeof(Resources)), EnumMember(Value = "EXCLUDED")]
		Excluded,

		[LocalizedEnum(nameof(Resources.Unsuitable), NameResourceType = typeof(Resources)), EnumMember(Value = "UNSUITABLE")]
		Unsuitable
	}
}
