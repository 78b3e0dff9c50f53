/*
 * Lists fourteen order event kinds with implicit values 0 to 13. EMPTY, which is 0 and the
 * default, is the only member without a LocalizedEnum key. No EnumMember strings are set, so the
 * string form is the member name.
 */
using ObleMex.Core.Properties;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Domain.Enums
{
    public enum OrderEventType
    {
        EMPTY,

        [LocalizedEnum("address_changed", NameResourceType = typeof(Resources))]
        ADDRESS_CHANGED,

        [LocalizedEnum("order_assigned", NameResourceType = typeof(Resources))]
        ORDER_ASSIGNED,

        [LocalizedEnum("order_cancelled", NameResourceType = typeof(Resources))]
        ORDER_CANCELLED,

        [LocalizedEnum("order_delivered", NameResourceType = typeof(Resources))]
        ORDER_DELIVERED,

        [LocalizedEnum("order_pickedup", NameResourceType = typeof(Resources))]
        ORDER_PICKED_UP,

        [LocalizedEnum("order_submitted", NameResourceType = typeof(Resources))]
        ORDER_SUBMITTED,

        /// <summary>
        /// OTHER (7) uses the key "order_otherchanged".
        /// </summary>
        [LocalizedEnum("order_otherchanged", NameResourceType = typeof(Resources))]
        OTHER,

        [LocalizedEnum("cancel_payment", NameResourceType = typeof(Resources))]
        PAYMENT_CANCELLED,

        [LocalizedEnum("paymentmade", NameResourceType = typeof(Resources))]
        PAYMENT_MADE,

        /// <summary>
        /// PICKUPDELAY (10) has no underscores, unlike its key "picked_up_delay", so code that
        /// matches on names must use it exactly as written.
        /// </summary>
        [LocalizedEnum("picked_up_delay", NameResourceType = typeof(Resources))]
        PICKUPDELAY,

        [LocalizedEnum("return_request", NameResourceType = typeof(Resources))]
        ORDER_RETURN_REQUESTED,

        [LocalizedEnum("redelivery", NameResourceType = typeof(Resources))]
        REDELIVERY_ORDER_CREATED,

        [LocalizedEnum("overload", NameResourceType = typeof(Resources))]
        OVERLOAD_ORDER_CREATED,
    }
}
