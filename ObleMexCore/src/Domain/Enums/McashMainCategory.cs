/*
 * Lists twenty categories with implicit values 0 to 19 in declaration order. Each has a
 * LocalizedEnum key and no EnumMember string, so ToString returns the upper-snake member name.
 * Because the values are implicit, inserting a member mid-list renumbers every later one; even
 * adding one just before ETC moves ETC off 19.
 */
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum McashMainCategory
    {
        [LocalizedEnum("delivery_fee", NameResourceType = typeof(Resources))]
        DELIVERY_FEE,

        [LocalizedEnum("mcash_transaction", NameResourceType = typeof(Resources))]
        MCASH_TRANSACTION,
         
        /// <summary>
        /// The key differs from the name here: CLIENT_CHARGE (2) uses "cargo_payment".
        /// </summary>
        [LocalizedEnum("cargo_payment", NameResourceType = typeof(Resources))]
        CLIENT_CHARGE,

        [LocalizedEnum("lease", NameResourceType = typeof(Resources))]
        LEASE,

        [LocalizedEnum("rental", NameResourceType = typeof(Resources))]
        RENTAL,

        [LocalizedEnum("station", NameResourceType = typeof(Resources))]
        STATION_FEE,


        [LocalizedEnum("compensation_for_damages", NameResourceType = typeof(Resources))]
        COMPENSATION_FOR_DAMAGES,

        [LocalizedEnum("fine", NameResourceType = typeof(Resources))]
        FINE,
        
        /// <summary>
        /// POST_ADJUSTMENT (8) uses the key "delivery_fee_pay_time_after_completion".
        /// </summary>
        [LocalizedEnum("delivery_fee_pay_time_after_completion", NameResourceType = typeof(Resources))]
        POST_ADJUSTMENT,

        [LocalizedEnum("give_up_order", NameResourceType = typeof(Resources))]
        GIVE_UP_ORDER_FEE,

        [LocalizedEnum("cancel_order_fee", NameResourceType = typeof(Resources))]
        CANCEL_ORDER_FEE,

        [LocalizedEnum("ei_payment", NameResourceType = typeof(Resources))]
        EI_PAYMENT,

        [LocalizedEnum("iaci_payment", NameResourceType = typeof(Resources))]
        IACI_PAYMENT,

        [LocalizedEnum("force_assign_extra_charge", NameResourceType = typeof(Resources))]
        FORCE_ASSIGN_EXTRA_CHARGE,

        [LocalizedEnum("dest_tip_gift", NameResourceType = typeof(Resources))]
        DEST_TIP_GIFT,

        [LocalizedEnum("friends_mission", NameResourceType = typeof(Resources))]
        FRIENDS_MISSION,

        [LocalizedEnum("agent_personal_extra_charge", NameResourceType = typeof(Resources))]
        AGENT_PERSONAL_EXTRA_CHARGE,

        /// <summary>
        /// MISSION (17) uses the key "promotion_mission", not "mission".
        /// </summary>
        [LocalizedEnum("promotion_mission", NameResourceType = typeof(Resources))]
        MISSION,

        [LocalizedEnum("hourly_insurance_usage_fee", NameResourceType = typeof(Resources))]
        HOURLY_INSURANCE_USAGE_FEE,

        /// <summary>
        /// ETC is the last member, at 19.
        /// </summary>
        [LocalizedEnum("etc", NameResourceType = typeof(Resources))]
        ETC
    }
}
