using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// DetachStoreExtraFeesReq
    /// </summary>
    public class DetachStoreExtraFeesReq
    {
        /// <summary>
        /// 추가 요금 ID 목록
        /// </summary>
        [JsonProperty("extraFeeIds")]
        public List<long> ExtraFeeIds { get; set; }
    }
}
