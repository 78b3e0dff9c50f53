using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// FindStoreExtraFeesRes
    /// </summary>
    public class FindStoreExtraFeesRes : PaginationForStoreResponse
    {
        /// <summary>
        /// 요금 프로필 목록
        /// </summary>
        [JsonProperty("extraFees")]
        public List<StoreAppliedExtraFeeDto> ExtraFees { get; set; }
    }
}
