/*
 * Forwards order operations to the remote order API and wraps each reply in an IApiResponse for
 * the layers above. Each public method builds a request, either by hand from its arguments or with
 * Mapper.Map from a filter model. It awaits one IOrderApi call and passes the raw reply to
 * ApiHelper.CreateApiResponse, together with the part of the reply that becomes the result data.
 * The class holds no mutable state; its two injected dependencies are read-only. The user settings
 * service is read only by the two order-update methods, for the current user's id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TorviVex.Api.Interface;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service
{
    public class OrderService : IOrderService
    {
        readonly IOrderApi _orderApi;
        readonly IUserSettingsService _userSettingsService;

        public OrderService(IOrderApi orderApi, IUserSettingsService userSettingsService)
        {
            _orderApi = orderApi;
            _userSettingsService = userSettingsService;
        }

        [Auth]
        public async Task<IApiResponse> UpdateNotesAsync(long orderId, string notes)
        {
            // The request sets only OrderId and Notes, so the other fields of the update request
            // are left unset.
            var req = new TorviVex.Model.Order.ManagerUpdateOrderReq
            {
                OrderId = orderId,
                Notes = new TorviVex.Model.Emptiable<string>(notes),
            };

            // The signed-in user's id goes out as the Requested-By header of the update.
            var res = await _orderApi.UpdateOrderAsync(req, _userSettingsService.User.CurrentUser.UserId);
            return ApiHelper.CreateApiResponse(res);
        }

        [Auth]
        public async Task<IApiResponse> UpdateDestCompanyNameAsync(long orderId, string destCompanyName)
        {
            // Only CompanyName is filled in the destination LocationDto; every other location
            // field stays at its default.
            var req = new TorviVex.Model.Order.ManagerUpdateOrderReq
            {
                OrderId = orderId,
                Dest = new TorviVex.Model.Emptiable<TorviVex.Model.LocationDto>( new TorviVex.Model.LocationDto
                {
                    CompanyName = destCompanyName,
                })
            };

            var res = await _orderApi.UpdateOrderAsync(req, _userSettingsService.User.CurrentUser.UserId);
            return ApiHelper.CreateApiResponse(res);
        }

        [Auth]
        public async Task<IApiResponse> ChangeStatusAsync(long orderId, OrderStatus status)
        {
            // The status is sent as the enum member's name through ToString, so renaming an
            // OrderStatus member changes the string the API receives.
            var req = new TorviVex.Model.Order.ManagerChangeStatusReq
            {
                OrderId = orderId,
                OrderStatus = status.ToString()
            };

            var res = await _orderApi.ChangeStatusAsync(req);
            return ApiHelper.CreateApiResponse(res);
        }

        [Auth]
        public async Task<IApiResponse> CancelPartnerSubmitOrderAsync(long orderId)
        {
            var res = await _orderApi.CancelPartnerSubmitOrderAsync(orderId);
            return ApiHelper.CreateApiResponse(res);
        }

        [Auth]
        public async Task<IApiResponse<Orders>> FindOrdersAsync(OrderFilter filter)
        {
            // The ?. gives a bool?, so a null option compares unequal to true and the search goes
            // ahead. Only an option that is in use with nothing selected short-circuits to an
            // empty result, without calling the API.
            if ((filter.MultiPartnerMonitoringOption?.IsUsedButNotSelected) == true)
                return ApiHelper.CreateEmptyResponse<Orders>();

            var res = await _orderApi.FindOrdersAsync(Mapper.Map<TorviVex.Model.Order.ManagerFindOrdersReq>(filter));

            // The reply object itself is the result data, so no field is extracted from it.
            return ApiHelper.CreateApiResponse<Orders>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<OrderStatusForAssign>> GetOrderStatusForAssignAsync(long? orderId, long? agentId)
        {
            var req = new TorviVex.Model.Order.ManagerGetOrderStatusForAssignReq
            {
                OrderId = orderId,
                AgentId = agentId
            };

            var res = await _orderApi.GetOrderStatusForAssignAsync(req);

            return ApiHelper.CreateApiResponse<OrderStatusForAssign>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<Order>> AssignAgentAsync(long orderId, long agentId, long? extraCharge, string extraChargeReason)
        {
            // Both ids are always sent, while either id may be null in the request for assignment
            // status above.
            var req = new TorviVex.Model.Order.ManagerAssignAgentReq
            {
                OrderId = orderId,
                AgentId = agentId,
                ForceAssignExtraChargeAmount = extraCharge == null ? null : new TorviVex.Model.MoneyDto { Amount = extraCharge },
                ForceAssignExtraChargeReason = extraChargeReason,
            };

            var res = await _orderApi.AssignAgentAsync(req);
            // res?.Order keeps a null reply from throwing and hands null data to the response
            // helper.
            return ApiHelper.CreateApiResponse<Order>(res, res?.Order);
        }

        [Auth]
        public async Task<IApiResponse<Order>> GetOrderDetailAsync(long orderId)
        {
            var res = await _orderApi.GetOrderDetailAsync(orderId);
            return ApiHelper.CreateApiResponse<Order>(res, res?.Order);
        }

        [Auth]
        public async Task<IApiResponse<Orders>> ListPartnerOrdersAsync(OrderListFilterByPartner filter)
        {
            var res = await _orderApi.ListPartnerOrdersAsync(Mapper.Map<TorviVex.Model.Order.ManagerListPartnerOrdersReq>(filter));

            return ApiHelper.CreateApiResponse<Orders>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<IEnumerable<PricingPlan>>> PricingPlanAsync()
        {
            var res = await _orderApi.PricingPlanAsync();
            // The type argument names the element type, while the method returns an IEnumerable of
            // PricingPlan built from the DTO list.
            return ApiHelper.CreateApiResponse<PricingPlan>(res, res?.PricingPlanDtoList);
        }

        [Auth]
        public async Task<IApiResponse<IEnumerable<PaymentHistory>>> GetOrderPayHistoryAppendResultAsync(long orderId)
        {
            // Page 0 of size int.MaxValue fetches the whole history in one call, since
            // ArrangePaymentHistory needs every record of an Id to pick between CANCELED and
            // APPROVED.
            var res = await _orderApi.GetOrderPayHistoryAppendResultAsync(orderId, page: 0, size: int.MaxValue);
            // ArrangePaymentHistory maps a null history to null, so a missing reply still reaches
            // the helper without throwing.
            return ApiHelper.CreateApiResponse<PaymentHistory>(res, ArrangePaymentHistory(res?.History));
        }

        [Auth]
        public async Task<IApiResponse<string>> GetOrderOverloadAndDeliveryGuideAsync(long orderId)
        {
            var res = await _orderApi.GetOrderOverloadAndDeliveryGuideAsync(orderId);
            return ApiHelper.CreateApiResponse<string>(res, res?.OverloadAndDeliveryGuides);
        }

        [Auth]
        public async Task<IApiResponse<Stream>> ExcelFindOrdersAsync(OrderFilter filter)
        {
            // This export uses the same filter mapping as FindOrdersAsync but has no multi-partner
            // shortcut, and it gives the call a 60-minute timeout.
            var data = await _orderApi.GetExcelFindOrdersAsync(Mapper.Map<TorviVex.Model.Order.ManagerFindOrdersReq>(filter), TimeSpan.FromMinutes(60));

            // Success here depends only on whether a stream came back; no error reply is passed.
            return ApiHelper.CreateApiResponse<Stream>(data != null, data, null);
        }

        /// <summary>
        /// Keeps one record per payment Id, preferring a CANCELED record over an APPROVED one. For
        /// example, Id 7 with APPROVED then CANCELED yields the CANCELED record, and Id 8 with only
        /// APPROVED yields that record. A group with neither status yields a null element. Groups
        /// come out in the order in which each Id first appears, and the query stays deferred until
        /// it is enumerated.
        /// </summary>
        IEnumerable<TorviVex.Model.Order.PaymentHistoryDto> ArrangePaymentHistory(IEnumerable<TorviVex.Model.Order.PaymentHistoryDto> dto)
        {
            if (dto == null)
                return null;

            return dto.GroupBy(i => i.Id)
                .Select(g => g.FirstOrDefault(x => x.PaymentStatus == "CANCELED")
                          ?? g.FirstOrDefault(x => x.PaymentStatus == "APPROVED"));
        }

        [Auth]
        public async Task<IApiResponse<DestinationUpdateAvailability>> GetDestinationUpdateAvailabilityAsync(long orderId)
        {
            var res = await _orderApi.CheckUpdateDestinationAvailableAsync(orderId);
            // The availability reply is itself the result data.
            return ApiHelper.CreateApiResponse<DestinationUpdateAvailability>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<long?>> UpdateOrderDestinationAsync(long orderId, GeoAddress address, string detailAddress)
        {
            var res = await _orderApi.UpdateOrderDestinationAsync(
                orderId,
                new TorviVex.Model.Order.ManagerUpdateDestinationReq
                {
                    Address = Mapper.Map<TorviVex.Model.Geo.GeoAddressDto>(address),
                    DetailAddress = detailAddress,
                    // Set AddressSearchType to enum member value
                    AddressSearchType = address?.SearchType.ToEnumMember()
                }
            );
            // res?.OrderId yields null data when there is no response, like the other methods here,
            // so a null response gives a failed result.
            return ApiHelper.CreateApiResponse<long?>(res, res?.OrderId);
        }

        [Auth]
        public async Task<IApiResponse<RegionalFixedPricingPolicy>> GetRegionalFixedPricingPolicyAsync(long orderId)
        {
            var res = await _orderApi.GetRegionalFixedPricingPolicyAsync(orderId);
            // Only the order-info part of the reply is returned as data; a null reply gives null
            // data.
            return ApiHelper.CreateApiResponse<RegionalFixedPricingPolicy>(res, res?.RegionalFixedPricingPolicyOrderInfo);
        }
    }
}
