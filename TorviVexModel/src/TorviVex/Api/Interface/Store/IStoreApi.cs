using System.Threading.Tasks;
using TorviVex.Model;
using TorviVex.Model.Store;
using TorviVex.Model.Store.DeliveryRequest;

namespace TorviVex.Api.Interface.Store
{
    /// <summary>
    /// Store calls addressed by a required storeId. In FindStoreExtraFeesAsync page and size are
    /// nullable, so they may be left out and paging falls to the server. GetDeliveryQuotesAsync
    /// only estimates, while RequestDeliveryAsync places the delivery and answers with
    /// StoreBaseResponse rather than BaseResponse.
    /// </summary>
    public interface IStoreApi
    {
        /// <summary>
        ///     가맹점 검색
        /// </summary>
        Task<FindStoresRes> FindStoresAsync(FindStoresReq req);

        /// <summary>
        ///     가맹점 상세 정보
        /// </summary>
        Task<FindStoreDetailRes> FindStoreDetailAsync(long storeId);

        /// <summary>
        ///     가맹점 상세 수정
        /// </summary>
        Task<BaseResponse> UpdateStoreDetailAsync(long storeId, UpdateStoreDetailReq req);

        /// <summary>
        ///     가맹점 추가요금 적용 조회
        /// </summary>
        Task<FindStoreExtraFeesRes> FindStoreExtraFeesAsync(long storeId, int? page, int? size);

        /// <summary>
        ///     가맹점 추가요금 테이블 적용 해제
        /// </summary>
        Task<BaseResponse> DetachStoreExtraFeesAsync(long storeId, DetachStoreExtraFeesReq req);

        /// <summary>
        ///     가맹점 영업 지역 조회
        /// </summary>
        Task<StoreSalesRegionRes> GetStoreSalesRegionAsync(long storeId);

        /// <summary>
        ///     픽업 조건과 배달 조건으로 배송건 예상 조회
        /// </summary>
        Task<DeliveryQuotesRes> GetDeliveryQuotesAsync(long storeId, DeliveryQuotesReq req);

        /// <summary>
        ///     픽업 조건과 배달 조건으로 배송건 요청
        /// </summary>
        Task<StoreBaseResponse> RequestDeliveryAsync(long storeId, DeliveryRequestReq req);
    }
}
