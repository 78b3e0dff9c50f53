using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// 가게 정보
    /// </summary>
    public class StoreDto
    {
        /// <summary>
        /// 가게 ID
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }
        /// <summary>
        /// 가게명
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 가게 상태
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// 오픈 일시
        /// </summary>
        [JsonProperty("openingDate")]
        public DateTime OpeningDate { get; set; }
        /// <summary>
        /// 가게 주소 시도
        /// </summary>
        [JsonProperty("sido")]
        public string Sido { get; set; }
        /// <summary>
        /// 가게 주소 구군
        /// </summary>
        [JsonProperty("gugun")]
        public string Gugun { get; set; }
        /// <summary>
        /// 가게 주소 읍면동
        /// </summary>
        [JsonProperty("eupmyundong")]
        public string Eupmyundong { get; set; }
        /// <summary>
        /// 가게 주소 번지
        /// </summary>
        [JsonProperty("bunji")]
        public string Bunji { get; set; }
        /// <summary>
        /// 가게 주소 상세 정보
        /// </summary>
        [JsonProperty("addressDetail")]
        public string AddressDetail { get; set; }
        /// <summary>
        /// 등록 일시
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// 최근 등록 여부
        /// </summary>
        [JsonProperty("isNew")]
        public bool IsNew { get; set; }
        /// <summary>
        /// 관리 유형
        /// </summary>
        [JsonProperty("manageType")]
        public string ManageType { get; set; }
        /// <summary>
        /// 포인트 사용 여부
        /// </summary>
        [JsonProperty("usePoint")]
        public bool UsePoint { get; set; }
        /// <summary>
        /// 포인트 잔액
        /// </summary>
        [JsonProperty("pointBalance")]
        public double PointBalance { get; set; }
        /// <summary>
        /// 원리이브 전송여부
        /// </summary>
        [JsonProperty("isExcludedPartnerSubmitOrderStore")]
        public bool IsExcludedPartnerSubmitOrderStore { get; set; }
        /// <summary>
        /// 보내요케어 가입 상태
        /// </summary>
        [JsonProperty("prepaidProtectServiceSubscribedStatus")]
        public string PrepaidProtectServiceSubscribedStatus { get; set; }
    }
}
