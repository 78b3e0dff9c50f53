/*
 * Body for updating store details: a buying flag, exposure policies and a store name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorviVex.Model.Store
{
    public class UpdateStoreDetailReq
    {
        /// <summary>
        /// Include makes false be written even when the serializer is set to skip default values,
        /// so an update can turn the flag off.
        /// </summary>
        [JsonProperty("agentBuyingPossible", DefaultValueHandling = DefaultValueHandling.Include)]
        public bool AgentBuyingPossible { get; set; }

        [JsonProperty("orderExposurePolicies")]
        public List<StoreOrderExposurePolicyDto> OrderExposurePolicies { get; set; }

        [JsonProperty("storeName")]
        public string StoreName { get; set; }
    }
}
