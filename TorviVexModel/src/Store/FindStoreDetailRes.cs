using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// FindStoreDetailRes
    /// </summary>
    public class FindStoreDetailRes : BaseResponse
    {
        /// <summary>
        /// store
        /// </summary>
        [JsonProperty("store")]
        public StoreDetailDto Store { get; set; }
    }
}
