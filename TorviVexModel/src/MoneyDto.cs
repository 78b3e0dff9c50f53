using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// 돈 객체
    /// </summary>
    public class MoneyDto
    {
        /// <summary>
        /// 돈 상수
        /// </summary>
        [JsonProperty("amount")]
        public double? Amount { get; set; }
        /// <summary>
        /// 돈 화폐 단위
        /// </summary>
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// MoneyDto Constructor
        /// </summary>
        public MoneyDto()
        {
            // Currency defaults to KRW unless set. Json.NET runs this constructor before assigning
            // the JSON "currency" value.
            Currency = "KRW";
        }
    }
}
