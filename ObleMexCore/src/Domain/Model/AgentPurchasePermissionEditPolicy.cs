namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Whether a branch may change its couriers' purchase permission.
    /// </summary>
    public class AgentPurchasePermissionEditPolicy
    {
        public long PartnerId { get; set; }
        public bool IsEnabled { get; set; }
    }
}
