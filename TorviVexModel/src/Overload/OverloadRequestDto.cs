/*
 * Overload request models built on an abstract base that holds the fields the detail and list
 * views share: ids, store and agent, processor, fee, status and decision reason. The detail type
 * adds photo URLs and the list row adds an order status, so a field that both views need belongs
 * in the base.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TorviVex.Model.Overload;

namespace TorviVex.Model.Overload
{
    public abstract class OverloadBaseDto
    {
        /// <summary>
        /// Id and OrderId are non-nullable longs, so keys missing from the JSON read as 0.
        /// </summary>
        [JsonProperty("id")] public long Id { get; set; }
        [JsonProperty("orderId")] public long OrderId { get; set; }
        [JsonProperty("orderNumber")] public string OrderNumber { get; set; }
        [JsonProperty("storeName")] public string StoreName { get; set; }
        [JsonProperty("agentPhone")] public string AgentPhone { get; set; }
        [JsonProperty("agentName")] public string AgentName { get; set; }
        [JsonProperty("overloadProcessor")] public string OverloadProcessor { get; set; }
        [JsonProperty("overloadProcessorName")] public string OverloadProcessorName { get; set; }
        [JsonProperty("overloadFee")] public MoneyDto OverloadFee { get; set; }
        [JsonProperty("status")] public string Status { get; set; }
        /// <summary>
        /// Not nullable, unlike most timestamps in these models, so a missing createdAt becomes
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("createdAt")] public DateTime CreatedAt { get; set; }
        [JsonProperty("decisionReason")] public string DecisionReason { get; set; }
    }
    
    // 상세 조회
    public class OverloadRequestDto : OverloadBaseDto
    {
        [JsonProperty("overloadPhotoUrlList")] public List<string> OverloadPhotoUrlList { get; set; }
    }
    
    public class OverloadRequestListItemDto : OverloadBaseDto
    {
        /// <summary>
        /// Comes from its own orderStatus key and is kept separate from the inherited Status field.
        /// </summary>
        [JsonProperty("orderStatus")] public string OrderStatus { get; set; }
    }
}
