using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// FindStoresRes
    /// </summary>
    public class FindStoresRes : PaginationForStoreResponse
    {
        /// <summary>
        /// 매장 리스트
        /// </summary>
        [JsonProperty("stores")]
        public List<StoreDto> Stores { get; set; }
        /// <summary>
        /// 모니터링전담파트너 ID
        /// </summary>
        [JsonProperty("monitoringPartnerId")]
        public long MonitoringPartnerId { get; set; }
        /// <summary>
        /// 모니터링전담파트너명
        /// </summary>
        [JsonProperty("monitoringPartnerName")]
        public string MonitoringPartnerName { get; set; }
        /// <summary>
        /// 신규가게수
        /// </summary>
        [JsonProperty("newStoreCount")]
        public int NewStoreCount { get; set; }
        /// <summary>
        /// 보내요케어 미가입 매장수
        /// </summary>
        [JsonProperty("unsubscribedPrepaidProtectServiceStoresCount")]
        public int? UnsubscribedPrepaidProtectServiceStoresCount { get; set; }
    }
}
