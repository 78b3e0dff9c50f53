/*
 * Says when the client charge is paid. Members are PascalCase in code, EnumMember maps them to
 * upper snake case text such as AT_ORIGIN, and LocalizedEnum supplies a Resources label.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum ClientChargePayTime
    {
        [LocalizedEnum(nameof(Resources.client_charge_pay_time_at_origin), NameResourceType = typeof(Resources)), EnumMember(Value = "AT_ORIGIN")]
        AtOrigin,

        [LocalizedEnum(nameof(Resources.client_charge_pay_time_at_destination), NameResourceType = typeof(Resources)), EnumMember(Value = "AT_DESTINATION")]
        AtDestination,

        [LocalizedEnum(nameof(Resources.client_charge_pay_time_not_required), NameResourceType = typeof(Resources)), EnumMember(Value = "NOT_REQUIRED")]
        NotRequired
    }
}
