/*
 * Lists three applicant kinds, each with a Resources key and an EnumMember string. Mesh serializes
 * as "MESH", while its LocalizedEnum key is "valberex".
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{

    public enum McashApplicantType
    {
        [LocalizedEnum("valberex", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "MESH")]
        Mesh,

        [LocalizedEnum("partner", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "PARTNER")]
        Partner,

        [LocalizedEnum("agent", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "AGENT")]
        Agent
    }
}
