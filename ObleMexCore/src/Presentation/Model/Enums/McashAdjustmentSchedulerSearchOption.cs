/*
 * Lists the fields a scheduler search can filter on. Each member carries a LocalizedEnum key that
 * names its label in Properties.Resources, and None, being first, is the default value 0.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum McashAdjustmentSchedulerSearchOption
    {
        [LocalizedEnum("not_selected", NameResourceType = typeof(Properties.Resources))]
        None,
        [LocalizedEnum("sender", NameResourceType = typeof(Properties.Resources))]
        SenderName,
        [LocalizedEnum("receiver", NameResourceType = typeof(Properties.Resources))]
        ReceiverName,
        [LocalizedEnum("policy_name", NameResourceType = typeof(Properties.Resources))]
        SchedulerName,
        [LocalizedEnum("policy_constructor", NameResourceType = typeof(Properties.Resources))]
        CreatedByName
    }
}
