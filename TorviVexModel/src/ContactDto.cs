using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 접촉점 정보
    /// </summary>
    public class ContactDto
    {
        /// <summary>
        /// 접촉점 이름
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 접촉점 연락처
        /// </summary>
        [JsonProperty("phone1")]
        public string Phone1 { get; set; }
        /// <summary>
        /// 접촉점 보조 연락처
        /// </summary>
        [JsonProperty("phone2")]
        public string Phone2 { get; set; }
    }
}
