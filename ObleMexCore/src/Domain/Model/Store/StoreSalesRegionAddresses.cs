/*
 * The dong names a store delivers to, kept as separate legal and administrative lists.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model.Store
{
    public class StoreSalesRegionAddresses
    {
        public List<string> LegalDongs { get; set; }   // 법정동
        public List<string> AdminDongs { get; set; }   // 행정동
    }
}
