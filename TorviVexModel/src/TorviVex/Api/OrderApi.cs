/*
 * Turns the server's order-management HTTP endpoints into typed async calls. The constructor hands
 * the base class a client for the configured server URL and a way to get an access token. Each
 * method then builds one request on that shared RestClient and adds a bearer token read at call
 * time. It sends a JSON body or path and query values, and returns the reply deserialized into the
 * matching response type. The methods share no state beyond the client and token source, so they
 * can be called in any order; the Excel export returns the raw response stream instead of parsed
 * JSON.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http;
using Newtonsoft.Json;
using TorviVex.Api.Interface;
using TorviVex.Client;
using TorviVex.Model;
using TorviVex.Model.Order;

namespace TorviVex.Api
{
    public class OrderApi : ApiBase, IOrderApi
    {
        /// <summary>
        /// GetAccessToken is passed without parentheses, so the base receives a token source rather
        /// than a token; nothing is fetched until a method calls GetToken().
        /// </summary>
        public OrderApi(IApiConfig apiConfig)
            : base(new LastMileClient(apiConfig.ServerUrl), apiConfig.GetAccessToken)
        { }


        /// <summary>
        /// 배차 요청하기
        /// </summary>
        public Task<ManagerAssignAgentRes> AssignAgentAsync(ManagerAssignAgentReq req)
        {
            // GetToken() runs on every call, so a token that changes between calls is picked up
            // without rebuilding this object.
            var request = RestClient
                .Request("/api/manager/v1/orders/assign-agent")
                .WithOAuthBearerToken(GetToken());
            // PostJsonAsync serializes req into the JSON request body, and ReceiveJson reads the
            // reply back as ManagerAssignAgentRes.
            return request.PostJsonAsync(req).ReceiveJson<ManagerAssignAgentRes>();
        }


        /// <summary>
        /// 주문 상태 변경하기
        /// </summary>
        public Task<ManagerChangeStatusRes> ChangeStatusAsync(ManagerChangeStatusReq req)
        {
            var request = RestClient
                .Request("/api/manager/v1/orders/change-status")
                .WithOAuthBearerToken(GetToken());
            return request.PostJsonAsync(req).ReceiveJson<ManagerChangeStatusRes>();
        }


        /// <summary>
        /// 주문 취소하기
        /// </summary>
        public Task<BaseResponse> CancelPartnerSubmitOrderAsync(long orderId)
        {
            // The order id travels only in the path; no request body is built for the cancel.
            var request = RestClient
                .Request($"/api/manager/v1/orders/{orderId}/cancel")
                .WithOAuthBearerToken(GetToken());
            // PostAsync with no content sends an empty POST, and the reply is read as the generic
            // BaseResponse.
            return request.PostAsync().ReceiveJson<BaseResponse>();
        }


        /// <summary>
        /// 거래처 주문 목록 조회하기
        /// </summary>
        public Task<ManagerFindOrdersRes> FindOrdersAsync(ManagerFindOrdersReq req)
        {
            // This route is under v2, unlike the other routes here, and it takes its filter as a
            // POST body rather than as query parameters.
            var request = RestClient
                .Request($"/api/manager/v2/orders/find")
                .WithOAuthBearerToken(GetToken());
            return request.PostJsonAsync(req).ReceiveJson<ManagerFindOrdersRes>();
        }


        /// <summary>
        /// 주문 상세 조회
        /// </summary>
        public Task<ManagerGetOrderDetailRes> GetOrderDetailAsync(long orderId)
        {
            // For a call with orderId 42, the request goes to /api/manager/v1/orders/42/detail as
            // a GET.
            var request = RestClient
                .Request($"/api/manager/v1/orders/{orderId}/detail")
                .WithOAuthBearerToken(GetToken());
            return request.GetJsonAsync<ManagerGetOrderDetailRes>();
        }


        /// <summary>
        /// 화물 공지사항 조회
        /// </summary>
        public Task<ManagerGetOrderOverloadAndDeliveryGuideRes> GetOrderOverloadAndDeliveryGuideAsync(long orderId)
        {
            var request = RestClient
                .Request($"/api/manager/v1/orders/{orderId}/overload-and-delivery-guide")
                .WithOAuthBearerToken(GetToken());

            return request.GetJsonAsync<ManagerGetOrderOverloadAndDeliveryGuideRes>();
        }


        /// <summary>
        /// 주문의 정산 내역 조회
        /// </summary>
        public Task<ManagerGetOrderPayHistoryRes> GetOrderPayHistoryAppendResultAsync(long orderId, int page = 0, int size = int.MaxValue)
        {
            // With the defaults, the URL ends in ?page=0&size=2147483647, so a caller that passes
            // no paging asks for every entry on the first page.
            var request = 
                RestClient.Request($"/api/manager/v1/orders/{orderId}/pay-history-append-result")
                    .WithOAuthBearerToken(GetToken())
                    .SetQueryParam("page", page)
                    .SetQueryParam("size", size);

            return request.GetJsonAsync<ManagerGetOrderPayHistoryRes>();
        }


        /// <summary>
        /// 배차 가능한 상태인지 조회하기
        /// </summary>
        public Task<ManagerGetOrderStatusForAssignRes> GetOrderStatusForAssignAsync(ManagerGetOrderStatusForAssignReq req)
        {

            // The eligibility check is sent as a POST with a JSON body even though it only reads
            // state.
            var request = RestClient
                .Request("/api/manager/v1/orders/get-order-status-for-assign")
                .WithOAuthBearerToken(GetToken());

            return request.PostJsonAsync(req).ReceiveJson<ManagerGetOrderStatusForAssignRes>();
        }


        /// <summary>
        /// 배송 접수 주문 목록 조회하기
        /// </summary>
        public Task<ManagerListPartnerOrdersRes> ListPartnerOrdersAsync(ManagerListPartnerOrdersReq req)
        {
            var request = RestClient
                .Request("/api/manager/v1/orders/list-partner-orders")
                .WithOAuthBearerToken(GetToken());

            return request.PostJsonAsync(req).ReceiveJson<ManagerListPartnerOrdersRes>();
        }


        /// <summary>
        /// 배송 비용 정책 조회
        /// </summary>
        public Task<ManagerPricingPlanRes> PricingPlanAsync()
        {
            // No input is needed here; the policy is fetched with a plain GET using only the
            // token.
            var request = RestClient
                .Request("/api/manager/v1/orders/pricing-plan")
                .WithOAuthBearerToken(GetToken());
            return request.GetJsonAsync<ManagerPricingPlanRes>();
        }


        /// <summary>
        /// 주문 수정
        /// </summary>
        public Task<ManagerUpdateOrderRes> UpdateOrderAsync(ManagerUpdateOrderReq req, string requestedBy)
        {
            // The caller's requestedBy value goes into a Requested-By header, alongside the bearer
            // token, rather than into the JSON body.
            var request = RestClient
                .Request("/api/manager/v1/orders/update-order")
                .WithOAuthBearerToken(GetToken())
                .WithHeader("Requested-By", requestedBy);

            // This is the only call in the class that uses PUT.
            return request.PutJsonAsync(req).ReceiveJson<ManagerUpdateOrderRes>();
        }

        /// <summary>
        /// 엑셀 내보내기
        /// </summary>
        public Task<Stream> GetExcelFindOrdersAsync(ManagerFindOrdersReq req, TimeSpan timeout)
        {
            // It takes the same ManagerFindOrdersReq as FindOrdersAsync but posts it to a v1
            // export route. The Accept header asks for binary content, and the caller's timeout
            // applies to this request alone.
            var request = RestClient
                .Request("/api/manager/v1/orders/excel-find-orders")
                .WithOAuthBearerToken(GetToken())
                .WithHeader("Accept", "application/octet-stream")
                .WithTimeout(timeout);

            // ReceiveStream hands back the response body as a Stream without parsing it, so the
            // caller reads it and disposes of it.
            return request.PostJsonAsync(req).ReceiveStream();
        }


        /// <summary>
        /// 하차지 수정 가능한지
        /// </summary>
        public Task<ManagerUpdateDestinationAvailableRes> CheckUpdateDestinationAvailableAsync(long orderId)
        {
            // Call this before UpdateOrderDestinationAsync to learn whether the drop-off can still
            // be changed; the class itself does not enforce that order.
            var request = RestClient
                .Request($"/api/manager/v1/orders/{orderId}/update-destination-available")
                .WithOAuthBearerToken(GetToken());

            return request.GetJsonAsync<ManagerUpdateDestinationAvailableRes>();
        }


        /// <summary>
        /// 하차지 수정
        /// </summary>
        public Task<ManagerUpdateDestinationRes> UpdateOrderDestinationAsync(long orderId, ManagerUpdateDestinationReq req)
        {

            // The order id goes in the path and the new destination goes in the JSON body.
            var request = RestClient
                .Request($"/api/manager/v1/orders/{orderId}/update-destination")
                .WithOAuthBearerToken(GetToken());

            return request.PostJsonAsync(req).ReceiveJson<ManagerUpdateDestinationRes>();

        }


        /// <summary>
        /// 광역 고정 주문 정보 조회
        /// </summary>
        public Task<ManagerRegionalFixedPricingPolicyOrderInfoRes> GetRegionalFixedPricingPolicyAsync(long orderId)
        {
            var request = RestClient
                .Request($"/api/manager/v1/orders/{orderId}/regional-fixed-pricing-policy-info")
                .WithOAuthBearerToken(GetToken());

            return request.GetJsonAsync<ManagerRegionalFixedPricingPolicyOrderInfoRes>();
        }
    }
}
