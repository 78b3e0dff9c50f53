/*
 * One page of unshared stores, inheriting paging counts from PaginationForStore.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class UnsharedStores : PaginationForStore
    {
        public List<UnsharedStore> Stores { get; set; }
    }
}
