/*
 * Declares store calls: searching stores, reading and updating detail, paging and detaching extra
 * fees, reading the sales region, and quoting and requesting delivery. The two delivery calls
 * return StoreApiResponse, while the rest return IApiResponse.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Domain.Model.Store.DeliveryRequest;

namespace ObleMex.Core.Application.Service.Interface
{
    public interface IStoreService
    {
        Task<IApiResponse<StoreList>> FindStoresAsync(FindStoresParam findParam);

        Task<IApiResponse<StoreDetail>> FindStoreDetailAsync(long storeId);

        Task<IApiResponse> UpdateStoreDetailAsync(long storeId, StoreUpdateRequest request);

        Task<IApiResponse<StoreExtraFees>> FindStoreExtraFeesAsync(long storeId, int page, int size);

        Task<IApiResponse> DetachStoreExtraFeesAsync(long storeId, List<long> ids);

        Task<IApiResponse<StoreSalesRegion>> GetStoreSalesRegionAsync(long storeId);

        /// <summary>
        /// 배달 견적을 산출한다.
        /// Store API를 호출한다.
        /// </summary>
        /// <param name="storeId">스투어ID</param>
        /// <returns>견적</returns>
        Task<StoreApiResponse<DeliveryQuotes>> GetDeliveryQuotesAsync(long storeId, long partnerId, StoreAddress destAddress);
        /// <summary>
        /// The parameter type is written by its namespace path,
        /// Domain.Model.Store.DeliveryRequest.DeliveryRequest; the type and its namespace share one
        /// name.
        /// </summary>
        Task<StoreApiResponse> RequestDeliveryAync(long storeId, Domain.Model.Store.DeliveryRequest.DeliveryRequest delivery);
    }
}
