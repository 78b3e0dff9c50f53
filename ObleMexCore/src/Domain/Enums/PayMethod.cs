/*
 * Six methods, of which only CASH, CREDITCARD and TRANSFER have LocalizedEnum keys; CREDITCARD
 * uses "card". CASH is 0 and the default.
 */
using ObleMex.Core.Properties;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Domain.Enums
{
    public enum PayMethod
    {
        [LocalizedEnum("cash", NameResourceType = typeof(Resources))]
        CASH,

        [LocalizedEnum("card", NameResourceType = typeof(Resources))]
        CREDITCARD,

        CREDIT,

        [LocalizedEnum("transfer", NameResourceType = typeof(Resources))]
        TRANSFER,

        EMPTY,

        CANCEL
    }
}
