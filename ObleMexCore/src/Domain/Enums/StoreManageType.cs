/*
 * Two management kinds serialized as "LOCAL" and "CORPORATE", each with a LocalizedEnum key; Local
 * (0) is the default.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum StoreManageType
    {
        [LocalizedEnum("local", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "LOCAL")]
        Local,

        [LocalizedEnum("corporate", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "CORPORATE")]
        Corporate
    }
}
