using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// ReqFindStores
    /// </summary>
    public class FindStoresReq
    {
        /// <summary>
        /// 모니터링전담파트너 ID
        /// </summary>
        [JsonProperty("monitoringPartnerId")]
        public long MonitoringPartnerId { get; set; }
        /// <summary>
        /// 가게명
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 가게주소
        /// </summary>
        [JsonProperty("address")]
        public string Address { get; set; }
        /// <summary>
        /// 운영 상태 (ALL: 전체운영상태\nOPERATING: 운영중\nCLOSED: 폐점\nSUSPENDED: 임시중단\nOPENED: 오픈)
        /// </summary>
        [JsonProperty("operatingStatuses")]
        public List<string> OperatingStatuses { get; set; }
        /// <summary>
        /// 최근 등록 여부
        /// </summary>
        [JsonProperty("isNew")]
        public bool? IsNew { get; set; }
        /// <summary>
        /// 보내요케어 가입 상태
        /// </summary>
        [JsonProperty("prepaidProtectServiceSubscribedStatuses")]
        public List<string> PrepaidProtectServiceSubscribedStatuses { get; set; }
        /// <summary>
        /// 관리 유형
        /// </summary>
        [JsonProperty("manageType")]
        public string ManageType { get; set; }
        /// <summary>
        /// 페이지
        /// </summary>
        [JsonProperty("page")]
        public int? Page { get; set; }
        /// <summary>
        /// 사이즈
        /// </summary>
        [JsonProperty("size")]
        public int? Size { get; set; }
        /// <summary>
        /// 정렬 키
        /// </summary>
        [JsonProperty("sortKey")]
        public string SortKey { get; set; }
        /// <summary>
        /// 정렬 방향
        /// </summary>
        [JsonProperty("sortDirection")]
        public string SortDirection { get; set; }
    }
}
