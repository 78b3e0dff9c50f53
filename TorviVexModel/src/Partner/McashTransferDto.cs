/*
 * One transfer record: an amount as MoneyDto, an optional timestamp, a description, sender and
 * receiver names, a reference number, and an optional link to an order by id and by number.
 */
using Newtonsoft.Json;
using System;

namespace TorviVex.Model.Partner
{
    public class McashTransferDto
    {
        [JsonProperty("amount")] public MoneyDto Amount { get; set; }

        [JsonProperty("createdAt")] public DateTime? CreatedAt { get; set; }

        [JsonProperty("description")] public string Description { get; set; }

        /// <summary>
        /// A string id, unlike the long ids on most other models here.
        /// </summary>
        [JsonProperty("id")] public string Id { get; set; }

        /// <summary>
        /// OrderId and OrderNumber are each optional and read as null when absent.
        /// </summary>
        [JsonProperty("orderId")] public long? OrderId { get; set; }

        [JsonProperty("orderNumber")] public string OrderNumber { get; set; }

        [JsonProperty("receiverName")] public string ReceiverName { get; set; }

        [JsonProperty("referenceNumber")] public string ReferenceNumber { get; set; }

        [JsonProperty("senderName")] public string SenderName { get; set; }
    }
}
