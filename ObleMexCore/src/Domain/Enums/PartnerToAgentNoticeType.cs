/*
 * Notice levels serialized as "NORMAL" and "IMPORTANT"; Normal is the default.
 */
using System.Runtime.Serialization;

namespace ObleMex.Core.Domain.Enums
{
    public enum PartnerToAgentNoticeType
    {
        [EnumMember(Value = "NORMAL")] Normal, 
        [EnumMember(Value = "IMPORTANT")] Important
    }
}
