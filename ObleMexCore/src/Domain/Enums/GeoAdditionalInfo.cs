/*
 * Lists three location attributes, each with an EnumMember wire string and a LocalizedEnum key.
 * Serializers that honour EnumMember read and write the wire string, not the key; UnderGround, for
 * example, appears as "UNDER_GROUND".
 */
using System.Runtime.Serialization;
using ObleMex.Core.Properties;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Domain.Enums
{
    public enum GeoAdditionalInfo
    {
        [EnumMember(Value = "MOUNTAIN")]
        [LocalizedEnum("mountain", NameResourceType = typeof(Resources))]
        Mountain,

        [EnumMember(Value = "UNDER_GROUND")]
        [LocalizedEnum("basement1", NameResourceType = typeof(Resources))]
        UnderGround,

        [EnumMember(Value = "AIR")]
        [LocalizedEnum("basement2", NameResourceType = typeof(Resources))]
        Air
    }
}
