/*
 * One page of Mcash entries with total page and item counts.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class McashEntries
    {
        public int TotalPages { get; set; }
        public int TotalItems { get; set; }
        public IEnumerable<McashEntry> Entries { get; set; }
    }
}
