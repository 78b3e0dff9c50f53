/*
 * Partner-based order filtering settings: a filter option and a minimum order count to present.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class FilterByPartner
    {
        public OrderFilteringFilterOption FilterOption { get; set; }
        public int MinOrdersToPresent { get; set; }
    }
}
