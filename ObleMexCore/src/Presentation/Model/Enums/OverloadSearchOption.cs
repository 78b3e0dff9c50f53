/*
 * Fields an overload search can filter by, each labeled through a LocalizedEnum resource key; None
 * comes first, so it is the default value 0.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum OverloadSearchOption
    {
        [LocalizedEnum("not_selected", NameResourceType = typeof(Properties.Resources))]
        None,
        [LocalizedEnum("store_name", NameResourceType = typeof(Properties.Resources))]
        StoreName,
        [LocalizedEnum("agent_activity_name", NameResourceType = typeof(Properties.Resources))]
        AgentActivtyName
    }
}
