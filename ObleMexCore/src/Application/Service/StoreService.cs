/*
 * Wraps the store API client behind domain-facing async operations for searching stores, reading
 * and updating store details, managing extra fees, reading delivery regions, and getting delivery
 * quotes or placing delivery requests. Each public method maps domain input to a request DTO,
 * awaits one call on the injected client, and wraps the reply. The older operations go through
 * ApiHelper.CreateApiResponse, while the delivery operations use the local CreateStoreApiResponse
 * helpers, which turn the reply's Success flag and error DTO into a StoreApiError and map the
 * payload into the domain type. The only state is the injected client.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorviVex.Api.Interface.Store;
using TorviVex.Model;
using TorviVex.Model.Store;
using TorviVex.Model.Store.DeliveryRequest;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store;
using DeliveryRequestParam = ObleMex.Core.Domain.Model.Store.DeliveryRequest.DeliveryRequest;
using DeliveryRequestResult = ObleMex.Core.Domain.Model.Store.DeliveryRequest.DeliveryQuotes;


namespace ObleMex.Core.Application.Service
{
    public class StoreService : IStoreService
    {
        /// <summary>
        /// Every public operation makes exactly one call through this client.
        /// </summary>
        private readonly IStoreApi _storeApi;
        public StoreService(IStoreApi storeApi)
        {
            _storeApi = storeApi;
        }

        /// <summary>
        /// 매장 검색 기능
        /// </summary>
        /// <param name="findParam"></param>
        /// <returns></returns>
        [Auth]
        public async Task<IApiResponse<StoreList>> FindStoresAsync(FindStoresParam findParam)
        {
            // The domain search parameters are mapped into the request DTO shape the client
            // expects.
            var findParamDto = Mapper.Map<FindStoresReq>(findParam);
            var response = await _storeApi.FindStoresAsync(findParamDto);
            // The same response object is passed both as the status source and as the payload.
            return ApiHelper.CreateApiResponse<StoreList>(response, response);
        }

        /// <summary>
        /// 매장 상세 정보 조회 기능
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        [Auth]
        public async Task<IApiResponse<StoreDetail>> FindStoreDetailAsync(long storeId)
        {
            var response = await _storeApi.FindStoreDetailAsync(storeId);
            // The null-conditional hands null data to the helper instead of throwing when the
            // client returns no response.
            return ApiHelper.CreateApiResponse<StoreDetail>(response, response?.Store);
        }

        /// <summary>
        /// 매장 상세 정보 수정 기능
        /// </summary>
        /// <returns></returns>
        [Auth]
        public async Task<IApiResponse> UpdateStoreDetailAsync(long storeId, StoreUpdateRequest request)
        {
            // The request is built field by field rather than through the Mapper, because the
            // exposure setting must be expanded into a policy list. A null request throws here,
            // before any API call is made.
            var req = new UpdateStoreDetailReq()
            {
                StoreName = request.StoreName,
                AgentBuyingPossible = request.AgentBuyingPossible,
                OrderExposurePolicies = GetStoreOrderExposurePolicies(request.OrderExposurePolicy)
            };
            var response = await _storeApi.UpdateStoreDetailAsync(storeId, req);
            return ApiHelper.CreateApiResponse(response);
        }

        /// <summary>
        /// 매장 추가 할증조건 삭제
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        [Auth]
        public async Task<IApiResponse> DetachStoreExtraFeesAsync(long storeId, List<long> ids)
        {
            // The id list is forwarded as given, with no de-duplication and no empty check.
            var request = new DetachStoreExtraFeesReq { ExtraFeeIds = ids };
            var response = await _storeApi.DetachStoreExtraFeesAsync(storeId, request);
            return ApiHelper.CreateApiResponse(response);
        }

        /// <summary>
        /// 매장 추가 할증 조건 조회 기능
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        [Auth]
        public async Task<IApiResponse<StoreExtraFees>> FindStoreExtraFeesAsync(long storeId, int page, int size)
        {
            // Page and size are forwarded unchanged, so any range check is left to the API.
            var response = await _storeApi.FindStoreExtraFeesAsync(storeId, page, size);
            return ApiHelper.CreateApiResponse<StoreExtraFees>(response, response);
        }

        /// <summary>
        /// 매장 배달 영역 조회 기능
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        [Auth]
        public async Task<IApiResponse<StoreSalesRegion>> GetStoreSalesRegionAsync(long storeId)
        {
            var response = await _storeApi.GetStoreSalesRegionAsync(storeId);
            // A null response yields null region data rather than an exception.
            return ApiHelper.CreateApiResponse<StoreSalesRegion>(response, response?.SalesRegion);
        }

        /// <summary>
        /// 배달 요청 견적 조회 기능
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="partnerId"></param>
        /// <param name="destAddress"></param>
        /// <returns></returns>
        [Auth]
        public async Task<StoreApiResponse<DeliveryRequestResult>> GetDeliveryQuotesAsync(long storeId, long partnerId, StoreAddress destAddress)
        {
            // The caller's partner id is sent as MonitoringPartnerId alongside the mapped
            // destination address.
            var request = new DeliveryQuotesReq()
            {
                DestAddress = Mapper.Map<StoreAddressDto>(destAddress),
                MonitoringPartnerId = partnerId
            };
            var response = await _storeApi.GetDeliveryQuotesAsync(storeId, request);
            // A missing response or a null Success flag counts as failure.
            return CreateStoreApiResponse<DeliveryRequestResult>(response?.Success == true,
                response?.Error, response?.Data);
        }

        /// <summary>
        /// 배달 요청 등록 기능
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="delivery"></param>
        /// <returns></returns>
        [Auth]
        public async Task<StoreApiResponse> RequestDeliveryAync(long storeId, DeliveryRequestParam delivery)
        {
            var request = Mapper.Map<DeliveryRequestReq>(delivery);
            var response = await _storeApi.RequestDeliveryAsync(storeId, request);
            // The non-generic helper is used because a delivery request returns no payload.
            return CreateStoreApiResponse(response?.Success == true, response?.Error);
        }
        
        private List<StoreOrderExposurePolicyDto> GetStoreOrderExposurePolicies(OrderExposureType exposureType)
        {
            var orderExposurePolicies = new List<StoreOrderExposurePolicyDto>();
            // None sends an empty policy list. Any other value becomes a single DENY rule
            // on EMPLOYMENT_TYPE, using the enum's member value as the rule value.
            if (exposureType != OrderExposureType.None)
            {
                orderExposurePolicies.Add(new StoreOrderExposurePolicyDto()
                {
                    Effect = "DENY",
                    Attribute = "EMPLOYMENT_TYPE",
                    Value = exposureType.ToEnumMember()
                });
            }
            // The result is never null, so the update request always carries a list, even when it
            // is empty.
            return orderExposurePolicies;
        }
        
        /// <summary>
        /// An error is built only when the call failed and an error DTO exists; a successful call
        /// drops any error DTO. When the code string yields no enum value, FAILED is used. For
        /// example, DisplayMessage "" and Message "timeout" give the message "timeout".
        /// </summary>
        private static StoreApiResponse CreateStoreApiResponse(bool isSuccess, StoreErrorDto? errorDto)
        {
            StoreApiError? apiError = null;
            if (!isSuccess && errorDto != null)
            {
                apiError = new StoreApiError(
                    Application.Mapping.Mapper.StringToEnum<ErrorCode>(errorDto.ErrorCode) ?? ErrorCode.FAILED,
                    string.IsNullOrEmpty(errorDto.DisplayMessage) ? errorDto.Message : errorDto.DisplayMessage,
                    errorDto.RawErrorData);
            }
            return new StoreApiResponse(isSuccess, apiError);
        }

        /// <summary>
        /// Data that is already a T is used directly, other non-null data goes through the Mapper,
        /// and null becomes default(T). Data is mapped even when isSuccess is false.
        /// </summary>
        public static StoreApiResponse<T> CreateStoreApiResponse<T>(bool isSuccess, StoreErrorDto? errorDto, object? dataDto)
        {
            var response = CreateStoreApiResponse(isSuccess, errorDto);
            var data = dataDto is T t ? t : (dataDto != null ? Mapper.Map<T>(dataDto) : default(T));
            // The error comes from the non-generic helper, so the generic and non-generic results
            // apply the same error rules.
            return new StoreApiResponse<T>(isSuccess, response.Error, data);
        }
    }
}
