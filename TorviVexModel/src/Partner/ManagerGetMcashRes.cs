/*
 * Holds mcash, deposit, pending and withdrawable amounts, each as a MoneyDto, plus one timestamp,
 * beside the BaseResponse members.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class ManagerGetMcashRes : BaseResponse
    {
        [JsonProperty("mcashAmount")] public MoneyDto McashAmount { get; set; }

        [JsonProperty("accountDepositAmount")] public MoneyDto AccountDepositAmount { get; set; }

        [JsonProperty("paymentDepositAmount")] public MoneyDto PaymentDepositAmount { get; set; }

        [JsonProperty("pendingMcashAmount")] public MoneyDto PendingMcashAmount { get; set; }

        [JsonProperty("withdrawableMcashAmount")]
        public MoneyDto WithdrawableMcashAmount { get; set; }

        /// <summary>
        /// The JSON key is WithdrawableTime, not the property name. DateTime is non-nullable, so an
        /// absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("WithdrawableTime")] public DateTime WithdrawableMcashFetchTime { get; set; }
    }
}
