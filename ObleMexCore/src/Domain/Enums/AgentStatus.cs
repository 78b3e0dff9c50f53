namespace ObleMex.Core.Domain.Enums
{
    /// <summary>
    /// 배송기사 상태
    /// </summary>
    public enum AgentStatus
    {
        /// <summary>
        /// EMPTY is a separate value alongside the three real duty states and is passed as such in
        /// status filters.
        /// </summary>
        ON_DUTY,
        REJECTING_ORDERS,
        OFF_DUTY,
        EMPTY
    }
}
