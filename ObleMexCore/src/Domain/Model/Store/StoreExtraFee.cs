using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// An extra fee condition attached to a store.
    /// </summary>
    public class StoreExtraFee
    {
        public long Id { get; set; }
        public StoreExtraFeeType Type { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Amount { get; set; }   // 할증 금액
        public int RalnolinExtraCost { get; set; }   // 본사 할증 비용
    }
}
