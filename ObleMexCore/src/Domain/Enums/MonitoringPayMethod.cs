/*
 * Six pay methods; UNKNOWN is 0 and the default, and unlike the rest it carries no LocalizedEnum
 * key. The cash, card and transfer keys match those in PayMethod.
 */
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum MonitoringPayMethod
    {
        UNKNOWN,

        [LocalizedEnum("cash", NameResourceType = typeof(Resources))]
        CASH,

        [LocalizedEnum("card", NameResourceType = typeof(Resources))]
        CARD,

        [LocalizedEnum("prepaid", NameResourceType = typeof(Resources))]
        PREPAID,

        [LocalizedEnum("credit", NameResourceType = typeof(Resources))]
        CREDIT,

        [LocalizedEnum("transfer", NameResourceType = typeof(Resources))]
        TRANSFER
    }
}
