/*
 * Order types offered for search. A serializer that honours EnumMember writes its Value string,
 * and Description holds the display text.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum OrderTypeSearchOption
    {
        [EnumMember(Value = "RALNOLIN")]
        [Description("일반 (가게배달&B2B)")]
        Ralnolin,
        [EnumMember(Value = "요EX")]
        [Description("요기요 (실속&한집)")]
        Yogiyo,
    }
}
