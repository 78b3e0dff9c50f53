/*
 * One page of a store's extra fee conditions, with paging from PaginationForStore.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model.Store
{
    public class StoreExtraFees : PaginationForStore
    {
        public List<StoreExtraFee> ExtraFees { get; set; }
    }
}
