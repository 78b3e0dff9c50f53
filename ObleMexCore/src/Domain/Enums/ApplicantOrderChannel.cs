/*
 * Order channels with fixed numeric values 0 to 5; each EnumMember value gives the member's text
 * independent of its C# name.
 */
using System.Runtime.Serialization;

namespace ObleMex.Core.Domain.Enums
{
    public enum ApplicantOrderChannel
    {
        [EnumMember(Value = "RALNOLIN")] Ralnolin = 0,
        [EnumMember(Value = "요EX")] RalvavioExpress = 1,
        [EnumMember(Value = "요)한집")] RalvavioExpressDirect = 2,
        [EnumMember(Value = "버거킹")] IxteNix = 3,
        [EnumMember(Value = "노크")] Tallalix = 4,
        [EnumMember(Value = "JALRATO_OPTIONAL")] JalratoOptional = 5
    }
}
