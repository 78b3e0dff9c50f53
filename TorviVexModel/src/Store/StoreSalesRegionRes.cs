/*
 * Wraps one sales region under the "salesRegion" key, in addition to the fields of BaseResponse.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    public class StoreSalesRegionRes : BaseResponse
    {
        [JsonProperty("salesRegion")]
        public StoreSalesRegionDto SalesRegion { get; set; }
    }
}
