/*
 * Wraps the manager store endpoints. It finds stores, reads and updates a store's details, lists
 * and detaches its extra fees, reads its sales region, quotes deliveries and requests a delivery.
 * Each call takes a bearer token from GetToken as the request is built and deserializes the JSON
 * reply. Every per-store call puts the store id in the path.
 */
using Flurl;
using Flurl.Http;
using System.Net.Http;
using System.Threading.Tasks;
using TorviVex.Api.Interface;
using TorviVex.Api.Interface.Store;
using TorviVex.Model;
using TorviVex.Model.Store;
using TorviVex.Model.Store.DeliveryRequest;

namespace TorviVex.Api.Store
{
    public class StoreApi : ApiBase, IStoreApi
    {
        /// <summary>
        /// LastMileClient is named through its namespace here, because this file has no using
        /// directive for TorviVex.Client.
        /// </summary>
        public StoreApi(IApiConfig apiConfig) : base(new Client.LastMileClient(apiConfig.ServerUrl), apiConfig.GetAccessToken)
        {
        }

        /// <summary>
        /// The search criteria are sent as a POST JSON body at /stores/find, not as query
        /// parameters.
        /// </summary>
        public Task<FindStoresRes> FindStoresAsync(FindStoresReq req)
        {
            return RestClient.Request("/api/manager/v1/stores/find")
                .WithOAuthBearerToken(GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<FindStoresRes>();
        }

        public Task<FindStoreDetailRes> FindStoreDetailAsync(long storeId)
        {
            return RestClient.Request($"/api/manager/v1/stores/{storeId}")
                .WithOAuthBearerToken(GetToken())
                .GetJsonAsync<FindStoreDetailRes>();
        }

        public Task<BaseResponse> UpdateStoreDetailAsync(long storeId, UpdateStoreDetailReq req)
        {
            return RestClient.Request($"/api/manager/v1/stores/{storeId}")
                .WithOAuthBearerToken(GetToken())
                .PutJsonAsync(req)
                .ReceiveJson<BaseResponse>();
        }

        /// <summary>
        /// A null page or size is left out of the query. For example, page 2 with size null sends
        /// only ?page=2.
        /// </summary>
        public Task<FindStoreExtraFeesRes> FindStoreExtraFeesAsync(long storeId, int? page, int? size)
        {
            return RestClient.Request($"/api/manager/v1/stores/{storeId}/extra-fees")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParam("page", page, NullValueHandling.Ignore)
                .SetQueryParam("size", size, NullValueHandling.Ignore)
                .GetJsonAsync<FindStoreExtraFeesRes>();
        }

        /// <summary>
        /// SendJsonAsync is used so this DELETE can carry a JSON body that names the fees to
        /// detach, which DeleteAsync cannot carry.
        /// </summary>
        public Task<BaseResponse> DetachStoreExtraFeesAsync(long storeId, DetachStoreExtraFeesReq req)
        {
            return RestClient.Request($"/api/manager/v1/stores/{storeId}/extra-fees")
                .WithOAuthBearerToken(GetToken())
                .SendJsonAsync(HttpMethod.Delete, req)
                .ReceiveJson<BaseResponse>();
        }

        public Task<StoreSalesRegionRes> GetStoreSalesRegionAsync(long storeId)
        {
            return RestClient.Request($"/api/manager/v1/stores/{storeId}/store-sales-region")
                .WithOAuthBearerToken(GetToken())
                .GetJsonAsync<StoreSalesRegionRes>();
        }

        /// <summary>
        /// Quotes are requested by POSTing the delivery details. The actual booking is the separate
        /// RequestDeliveryAsync call.
        /// </summary>
        public Task<DeliveryQuotesRes> GetDeliveryQuotesAsync(long storeId, DeliveryQuotesReq req)
        {
            return RestClient.Request($"/api/manager/v1/stores/{storeId}/delivery-quotes")
                .WithOAuthBearerToken(GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<DeliveryQuotesRes>();
        }

        /// <summary>
        /// This call deserializes into StoreBaseResponse rather than the BaseResponse used by the
        /// other store calls.
        /// </summary>
        public Task<StoreBaseResponse> RequestDeliveryAsync(long storeId, DeliveryRequestReq req)
        {
            return RestClient.Request($"/api/manager/v1/stores/{storeId}/deliveries")
                .WithOAuthBearerToken(GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<StoreBaseResponse>();
        }
    }
}
