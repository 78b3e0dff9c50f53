using Newtonsoft.Json;

namespace TorviVex.Model
{
    /// <summary>
    /// store 전용 base response
    /// </summary>
    public class StoreBaseResponse : IResponse<StoreErrorDto>
    {
        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [JsonProperty("error")]
        public StoreErrorDto Error { get; set; }

        /// <summary>
        /// 성공 여부
        /// </summary>
        [JsonProperty("success")]
        public bool? Success { get; set; }
    }
}
