/*
 * Generic page of results: the items plus total pages and items, with optional next and previous
 * flags.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class ItemList<T>
    {
        public bool? HasNext { get; set; }
        public bool? HasPrevious { get; set; }
        public int TotalPages { get; set; }
        public int TotalItems { get; set; }
        public IEnumerable<T> Items { get; set; }        
    }
}
