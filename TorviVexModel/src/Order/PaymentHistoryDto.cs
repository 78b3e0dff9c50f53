/*
 * Carries one payment record of an order as JSON mapped by Newtonsoft.Json. Every value is
 * nullable or a reference type, so any field the server leaves out reads as null.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Order
{
    /// <summary>
    /// 결제 내역. PaymentStatus is the wire string ("APPROVED", "CANCELED", ...).
    /// </summary>
    public class PaymentHistoryDto
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("paymentStatus")]
        public string PaymentStatus { get; set; }

        /// <summary>
        /// The amount, in the same MoneyDto shape that OrderDto uses for its charges and fees.
        /// </summary>
        [JsonProperty("value")]
        public MoneyDto Value { get; set; }

        [JsonProperty("createdAt")]
        public System.DateTime? CreatedAt { get; set; }

        [JsonProperty("canceledAt")]
        public System.DateTime? CanceledAt { get; set; }

        [JsonProperty("cashReceiptInfo")]
        public CashReceiptInfoDto CashReceiptInfo { get; set; }

        [JsonProperty("creditCardApprovalInfo")]
        public CreditCardApprovalInfoDto CreditCardApprovalInfo { get; set; }

        [JsonProperty("payMethod")]
        public string PayMethod { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("modifiedbyAdminBy")]
        public string ModifiedbyAdminBy { get; set; }
    }
}
