/*
 * Two string lists under the keys legalDongs and adminDongs; either one is null when its key is
 * absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    public class StoreSalesRegionAddressesDto
    {
        [JsonProperty("legalDongs")]
        public List<string> LegalDongs { get; set; }

        [JsonProperty("adminDongs")]
        public List<string> AdminDongs { get; set; }
    }
}
