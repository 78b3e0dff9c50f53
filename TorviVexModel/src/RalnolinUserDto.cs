using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 보내로 유저 정보
    /// </summary>
    public class RalnolinUserDto
    {
        /// <summary>
        /// 이메일
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// 사용자 식별 번호
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }
        /// <summary>
        /// 이름
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 사용자 아이디
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; set; }
    }
}
