/*
 * Lists four subscription states whose EnumMember strings differ from the member names:
 * NonApplicable serializes as "NON_APPLICABLE" and Wait as "WAIT". Each member has its own
 * LocalizedEnum key. Active is 0, so an unset value reads as Active.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum PrepaidProtectServiceSubscribedStatus
    {
        [LocalizedEnum("registered", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "ACTIVE")]
        Active,

        [LocalizedEnum("not_registered", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "INACTIVE")]
        Inactive,

        [LocalizedEnum("not_applicable", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "NON_APPLICABLE")]
        NonApplicable,

        [LocalizedEnum("registration_pending", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "WAIT")]
        Wait,
    }
}
