/*
 * Paging metadata for store listings: count, current page, per-page size and totals.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PaginationForStore
    {
        public int Count { get; set; }
        public int CurrentPage { get; set; }
        public int PerPage { get; set; }
        public int Total { get; set; }
        public int TotalPages { get; set; }
    }
}
