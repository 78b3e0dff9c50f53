using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 위치(가게, 고객) 정보
    /// </summary>
    public class LocationDto
    {
        /// <summary>
        /// 장소의 주소
        /// </summary>
        [JsonProperty("address")]
        public OrderAddressDto Address { get; set; }
        /// <summary>
        /// 담당자 조직 이름
        /// </summary>
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }
        /// <summary>
        /// 접촉점 정보
        /// </summary>
        [JsonProperty("contact")]
        public ContactDto Contact { get; set; }
        /// <summary>
        /// 담당자 부서 이름
        /// </summary>
        [JsonProperty("departmentName")]
        public string DepartmentName { get; set; }
    }
}
