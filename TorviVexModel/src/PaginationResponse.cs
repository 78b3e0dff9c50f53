using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 페이징 처리 응답 
    /// </summary>
    public class PaginationResponse : BaseResponse
    {
        /// <summary>
        /// 다음 페이지가 있는지 여부
        /// </summary>
        [JsonProperty("hasNext")]
        public bool? HasNext { get; set; }
        /// <summary>
        /// 이전 페이지가 있는지 여부
        /// </summary>
        [JsonProperty("hasPrevious")]
        public bool? HasPrevious { get; set; }
        /// <summary>
        /// 전체 항목의 수
        /// </summary>
        [JsonProperty("totalItems")]
        public long? TotalItems { get; set; }
        /// <summary>
        /// 전체 페이지 수
        /// </summary>
        [JsonProperty("totalPages")]
        public int? TotalPages { get; set; }
    }
}
