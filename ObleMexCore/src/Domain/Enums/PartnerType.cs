/*
 * Three partner kinds with EnumMember strings; Lastmile (0) is the default.
 */
using System.Runtime.Serialization;

namespace ObleMex.Core.Domain.Enums
{
    public enum PartnerType
    {
        [EnumMember(Value = "LASTMILE")] Lastmile,
        [EnumMember(Value = "FULFILLMENT")] Fulfillment,
        [EnumMember(Value = "FRIENDS")] Friends
    }
}
