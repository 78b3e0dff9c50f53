/*
 * Lists the date ranges a scheduler search offers, each labeled through a LocalizedEnum resource
 * key; All comes first and so is the enum's default value 0.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum McashAdjustmentSchedulerSearchPeriod
    {
        [LocalizedEnum("all", NameResourceType = typeof(Properties.Resources))]
        All,
        [LocalizedEnum("last_3months", NameResourceType = typeof(Properties.Resources))]
        Last3Months,
        [LocalizedEnum("last_1months", NameResourceType = typeof(Properties.Resources))]
        Last1Months,
        [LocalizedEnum("manual_input", NameResourceType = typeof(Properties.Resources))]
        Manual
    }
}
