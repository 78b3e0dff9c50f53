/*
 * Lists the ways an agent search can be made. Each member carries a LocalizedEnum attribute whose
 * key names the display text in Properties.Resources, so the option list shows translated names.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 배달원 검색 유형. Id = 0 is the default.
    /// </summary>
    public enum AgentSearchOption
    {
        [LocalizedEnum("id", NameResourceType = typeof(Properties.Resources))]
        Id,
        [LocalizedEnum("agent_activity_name", NameResourceType = typeof(Properties.Resources))]
        AgentActivtyName,
        [LocalizedEnum("agent_number", NameResourceType = typeof(Properties.Resources))]
        AgentNumber,
        [LocalizedEnum("phone_number", NameResourceType = typeof(Properties.Resources))]
        PhoneNumber
    }
}
