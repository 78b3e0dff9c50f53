/*
 * Two entry directions, DEPOSIT = 0 and WITHDRAW = 1, with keys "mcash_deposit" and "withdrawal".
 */
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum McashEntryType
    {
        [LocalizedEnum("mcash_deposit", NameResourceType = typeof(Resources))]
        DEPOSIT,

        [LocalizedEnum("withdrawal", NameResourceType = typeof(Resources))]
        WITHDRAW
    }
}
