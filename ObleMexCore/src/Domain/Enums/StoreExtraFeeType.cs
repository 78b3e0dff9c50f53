/*
 * Lists eight extra-fee kinds, each pairing a LocalizedEnum key with an upper-snake EnumMember
 * string. Values run from 0 to 7 in declaration order, and Polygon is the default.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum StoreExtraFeeType
    {
        [LocalizedEnum("polygon_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "POLYGON")]
        Polygon,

        /// <summary>
        /// Regions serializes as the plural "REGIONS", and EnumMember-aware parsing must receive
        /// that exact string.
        /// </summary>
        [LocalizedEnum("region_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "REGIONS")]
        Regions,

        [LocalizedEnum("unconditional_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "UNCONDITIONAL")]
        Unconditional,

        [LocalizedEnum("wheather_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "WEATHER")]
        Weather,

        [LocalizedEnum("weekly_hours_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "WEEKLY_HOURS")]
        WeeklyHours,

        [LocalizedEnum("liquor_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "LIQUOR")]
        Liquor,

        [LocalizedEnum("premium_membership_pricing_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "PREMIUM_MEMBERSHIP_PRICING")]
        PremiumMembershipPricing,

        /// <summary>
        /// ThirdPartyEtc is last at 7. Appending new kinds after it keeps every earlier value
        /// unchanged, but inserting above it does not.
        /// </summary>
        [LocalizedEnum("third_party_etc_extra_fee", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "THIRD_PARTY_ETC")]
        ThirdPartyEtc,
    }
}
