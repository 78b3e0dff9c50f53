using System;
using Newtonsoft.Json;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// OAuth token as returned by the auth server and kept in the token file, so the JSON names
    /// are those of the token response.
    /// </summary>
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }   // 유효 시간(초)

        [JsonProperty("expires_at")]
        public DateTime ExpiresAt { get; set; }   // 만료 일시 (클라이언트 계산)
    }
}
