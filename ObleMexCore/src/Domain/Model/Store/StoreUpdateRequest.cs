using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// The store fields a manager may change.
    /// </summary>
    public class StoreUpdateRequest
    {
        public string StoreName { get; set; }
        public bool AgentBuyingPossible { get; set; }   // 에이전트 구매 대행 가능
        public OrderExposureType OrderExposurePolicy { get; set; }   // 주문 노출 정책
    }
}
