using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// One page of stores found for a monitoring branch.
    /// </summary>
    public class StoreList : PaginationForStore
    {
        public List<Store> Stores { get; set; }
        public int NewStoreCount { get; set; }   // 신규 상점 수
    }
}
