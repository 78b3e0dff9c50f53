namespace ObleMex.Core.Domain.Enums
{
    /// <summary>
    /// 배송기사 배송 상태
    /// </summary>
    public enum AgentOrderStatus
    {
        /// <summary>
        /// EMPTY is a real member, not null, so it is sent and compared like any other status.
        /// </summary>
        ON_ORDER,
        OFF_ORDER,
        EMPTY,
        ASSIGNABLE    // 배정 가능 (클라이언트 표시용)
    }
}
