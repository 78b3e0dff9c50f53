/*
 * Two payment states, each with a LocalizedEnum label key; Unfinished is 0 and Finished is 1.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum PaymentFinishedOption
    {
        [LocalizedEnum("payment_unfinished", NameResourceType = typeof(Properties.Resources))]
        Unfinished,
        [LocalizedEnum("payment_finished", NameResourceType = typeof(Properties.Resources))]
        Finished
    }
}
