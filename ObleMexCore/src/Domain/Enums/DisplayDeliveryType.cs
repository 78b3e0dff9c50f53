/*
 * Delivery types as shown to users. Each has a LocalizedEnum Resources label and an EnumMember
 * text value that differs from its C# name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    /// <summary>
    /// StringEnumConverter makes Newtonsoft JSON read and write this enum as strings using the
    /// EnumMember values, so JSON carries those texts rather than member names or numbers.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DisplayDeliveryType
    {
        [LocalizedEnum(nameof(Resources.normal_delivery), NameResourceType = typeof(Resources)), EnumMember(Value = "일반")]            Normal,
        [LocalizedEnum(nameof(Resources.ralvavio_express_name), NameResourceType = typeof(Resources)), EnumMember(Value = "요EX")]       RalvavioExpress,
        [LocalizedEnum(nameof(Resources.ralvavio_express_direct_delivery), NameResourceType = typeof(Resources)), EnumMember(Value = "요)한집")]  RalvavioExpressDirect,
        [LocalizedEnum(nameof(Resources.ixtenix_direct_delivery), NameResourceType = typeof(Resources)), EnumMember(Value = "버)한집")]    IxteNixDirect,
        [LocalizedEnum(nameof(Resources.direct_delivery), NameResourceType = typeof(Resources)), EnumMember(Value = "단건")]                DirectDelivery,
        [LocalizedEnum(nameof(Resources.jalrato_optional), NameResourceType = typeof(Resources)), EnumMember(Value = "선택배송")]                 JalratoOptional,
        [LocalizedEnum(nameof(Resources.tallalix), NameResourceType = typeof(Resources)), EnumMember(Value = "노크")]                      Tallalix
    }
}
