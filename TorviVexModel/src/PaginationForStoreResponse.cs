using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 스토어 서버 페이징 처리 응답
    /// </summary>
    public class PaginationForStoreResponse : BaseResponse
    {
        /// <summary>
        /// 전체 항목의 수
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }
        /// <summary>
        /// 하나의 페이지가 가진 항목의 수
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }
        /// <summary>
        /// 하나의 페이지가 가질 수 있는 최대 항목 수
        /// </summary>
        [JsonProperty("perPage")]
        public int PerPage { get; set; }
        /// <summary>
        /// 현재 페이지 번호
        /// </summary>
        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }
        /// <summary>
        /// 전체 페이지 수
        /// </summary>
        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }
    }
}
