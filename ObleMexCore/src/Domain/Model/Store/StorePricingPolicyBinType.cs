using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// 배송비 정책(bin type) 열거형
    /// </summary>
    public enum StorePricingPolicyBinType
    {
        /// <summary>
        /// 정액
        /// </summary>
        [LocalizedEnum("pricing_plan_flat", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "flat")] Flat,

        /// <summary>
        /// 정률
        /// </summary>
        [LocalizedEnum("pricing_plan_variable", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "variable")] Variable
    }
}
