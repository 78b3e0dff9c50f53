using Newtonsoft.Json;

namespace TorviVex.Model.Store
{
    /// <summary>
    /// StoreBankAccountDto
    /// </summary>
    public class StoreBankAccountDto
    {
        /// <summary>
        /// 은행명
        /// </summary>
        [JsonProperty("bankName")]
        public string BankName { get; set; }
        /// <summary>
        /// 예금주
        /// </summary>
        [JsonProperty("accountOwner")]
        public string AccountOwner { get; set; }
        /// <summary>
        /// 계좌번호
        /// </summary>
        [JsonProperty("accountNumber")]
        public string AccountNumber { get; set; }
    }
}
