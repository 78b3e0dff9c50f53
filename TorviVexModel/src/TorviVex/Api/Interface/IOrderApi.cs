/*
 * Contract for manager order operations, covering search, detail lookups, status and agent
 * changes, updates, destination changes, pricing queries and an Excel export of search results.
 */
using System.Threading.Tasks;
using TorviVex.Model;
using TorviVex.Model.Order;
using System;
using System.IO;

namespace TorviVex.Api.Interface
{
    public interface IOrderApi
    {
        Task<ManagerAssignAgentRes> AssignAgentAsync(ManagerAssignAgentReq req);
        Task<ManagerChangeStatusRes> ChangeStatusAsync(ManagerChangeStatusReq req);
        Task<BaseResponse> CancelPartnerSubmitOrderAsync(long orderId);
        Task<ManagerFindOrdersRes> FindOrdersAsync(ManagerFindOrdersReq req);
        Task<ManagerGetOrderDetailRes> GetOrderDetailAsync(long orderId);
        Task<ManagerGetOrderOverloadAndDeliveryGuideRes> GetOrderOverloadAndDeliveryGuideAsync(long orderId);
        /// <summary>
        /// By default page 0 and size int.MaxValue are requested, so one call with no paging
        /// arguments asks for the whole history in a single page.
        /// </summary>
        Task<ManagerGetOrderPayHistoryRes> GetOrderPayHistoryAppendResultAsync(long orderId, int page = 0, int size = int.MaxValue);
        Task<ManagerGetOrderStatusForAssignRes> GetOrderStatusForAssignAsync(ManagerGetOrderStatusForAssignReq req);
        Task<ManagerListPartnerOrdersRes> ListPartnerOrdersAsync(ManagerListPartnerOrdersReq req);
        Task<ManagerPricingPlanRes> PricingPlanAsync();
        /// <summary>
        /// The identity of the requester travels beside the request object rather than inside it.
        /// </summary>
        Task<ManagerUpdateOrderRes> UpdateOrderAsync(ManagerUpdateOrderReq req, string requestedBy);
        /// <summary>
        /// The caller sets the timeout, because an export can run longer than an ordinary call. The
        /// caller receives the open stream and must dispose of it.
        /// </summary>
        Task<Stream> GetExcelFindOrdersAsync(ManagerFindOrdersReq req, TimeSpan timeout);
        Task<ManagerUpdateDestinationAvailableRes> CheckUpdateDestinationAvailableAsync(long orderId);
        Task<ManagerUpdateDestinationRes> UpdateOrderDestinationAsync(long orderId, ManagerUpdateDestinationReq req);
        Task<ManagerRegionalFixedPricingPolicyOrderInfoRes> GetRegionalFixedPricingPolicyAsync(long orderId);
    }
}
