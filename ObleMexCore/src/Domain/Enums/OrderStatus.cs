/*
 * Lists six order states with implicit values 0 to 5 in declaration order, each with a
 * LocalizedEnum key. AWAITING is 0 and therefore the default. Inserting a member would renumber
 * every later state and change any stored or compared integers.
 */
using ObleMex.Core.Properties;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Domain.Enums
{
    public enum OrderStatus
    {
        [LocalizedEnum("order_status_awaiting", NameResourceType = typeof(Resources))]
        AWAITING,

        [LocalizedEnum("order_status_submitted", NameResourceType = typeof(Resources))]
        SUBMITTED,

        [LocalizedEnum("order_status_assigned", NameResourceType = typeof(Resources))]
        ASSIGNED,

        [LocalizedEnum("order_status_picked_up", NameResourceType = typeof(Resources))]
        PICKED_UP,

        [LocalizedEnum("order_status_delivered", NameResourceType = typeof(Resources))]
        DELIVERED,

        [LocalizedEnum("order_status_canceled", NameResourceType = typeof(Resources))]
        CANCELED
    }
}
