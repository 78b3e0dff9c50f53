/*
 * These PartnerService methods forward partner-related requests to a REST backend through
 * _restClient and wrap each raw response in an ApiResponse, sometimes with a lambda that reduces
 * the payload to a single value. Every method carries the [Auth] attribute. Many of them read the
 * partner, agent or user id from _sessionMaintainer.Session and the multi-partner flag from
 * _settingMaintainer.Setting, so those calls need a populated session and settings. No method
 * writes shared state, and none depends on another having been called first.
 */
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObleMex.Core.Infrastructure.AOP;
using AutoMapper;

namespace ObleMex.Core.Application.Service
{
    public partial class PartnerService : IPartnerService
    {
        [Auth]
        public async Task<IApiResponse<WeatherExtraChargePolicy>> GetWeatherExtraChargePolicyAsync(long? partnerId)
        {
            // The anonymous object carries the request values; partnerId goes through unchanged,
            // even when null.
            var response = await _restClient.GetAsync("/api/v2/partner/weather/extracharge/policy", null, new { partnerId });

            return new ApiResponse<WeatherExtraChargePolicy>(response);
        }

        [Auth]
        public async Task<IApiResponse<bool?>> IsWeatherExtraChargeEnabledAsync(long? partnerId)
        {
            var response = await _restClient.GetAsync("/api/v1/partner/info/active", null, new { partnerId });

            // The null-conditional comparisons make the result false rather than null when the
            // payload is missing. It is true only when Id is 1 and Weather is true, so Id 1 with
            // Weather false gives false.
            return new ApiResponse<bool?>(response, res => res?.Id == 1L && res?.Weather == true);
        }

        [Auth]
        public async Task<IApiResponse> EnableWeatherExtraChargeAsync(long? partnerId)
        {
            // Enabling and disabling post to the same endpoint and differ only in the enable flag.
            // partnerId is sent both in the body and in the last anonymous object.
            var response = await _restClient.PostAsync("/api/v1/partner/info/active/weather", null, new
            {
                partnerId,
                enable = true
            }, new { partnerId });

            return new ApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse> DisableWeatherExtraChargeAsync(long? partnerId)
        {
            var response = await _restClient.PostAsync("/api/v1/partner/info/active/weather", null, new
            {
                partnerId,
                enable = false
            }, new { partnerId });

            return new ApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse<ItemList<WeatherExtraCharge>>> FindWeatherExtraChargeHistoryAsync(DateTime? fromDate, DateTime? toDate, long? partnerId, int? page, int? size)
        {
            // The date range and paging values pass through unvalidated, so a null page or size is
            // sent as is.
            var response = await _restClient.GetAsync("/api/v2/partner/weather/extracharge/history", null, new
            {
                fromDate,
                toDate,
                partnerId,
                page,
                size
            });

            return new ApiResponse<ItemList<WeatherExtraCharge>>(response);
        }

        [Auth]
        public async Task<IApiResponse<string>> UpdateCertificationAsync(string certNum, string recCert)
        {
            // The user id comes from the session, so a session without a User throws a
            // NullReferenceException before any request is made.
            var response = await _restClient.PostAsync("/api/v2/partner/certification", null, new { certNum, recCert }, new { userId = _sessionMaintainer.Session.User.UserId });

            // The result is the payload's Id passed through Truncate(6). A null payload gives
            // null.
            return new ApiResponse<string>(response, data => data?.Id.Truncate(6));
        }

        [Auth]
        public async Task<IApiResponse<McashWithdrawAllowStatus?>> GetMcashWithdrawalStatusAsync()
        {
            var response = await _restClient.GetAsync("/api/v1/mcash/withdraw/allow/status", null, new { partnerId = _sessionMaintainer.Session.PartnerId, agentId = _sessionMaintainer.Session.User.AgentId, isMulti = _settingMaintainer.Setting.EnableMultiPartner });

            // Id is cast straight to the nullable enum, so a missing payload gives null and any
            // other Id value becomes that enum value unchecked.
            return new ApiResponse<McashWithdrawAllowStatus?>(response, r => (McashWithdrawAllowStatus?)r?.Id);
        }

        [Auth]
        public async Task<IApiResponse<bool?>> GetInfoAsync()
        {
            var response = await _restClient.GetAsync("/api/v1/partner/info", null, new { partnerId = _sessionMaintainer.Session.PartnerId });

            // Only an Id of 1 counts as true. Any other Id, or a missing payload, gives false.
            return new ApiResponse<bool?>(response, res => res?.Id == 1L);
        }

        [Auth]
        public async Task<IApiResponse> SendNoticeToStoreAsync(string titlePrefix, string title, string content)
        {
            // title is used twice: appended to titlePrefix to form the to value, and alone as
            // kind. isMulti is always false here.
            var response = await _restClient.PostAsync("/api/v1/partner-agent/noti/r/send", null, new
            {
                from = _sessionMaintainer.Session.PartnerId,
                to = titlePrefix + title,
                kind = title,
                data = content
            }, new { isMulti = false });

            return new ApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse> SendNoticeToAgentAsync(PartnerToAgentNoticeType noticeType, string content)
        {
            // The title text is the description that EnumHelper gives for the notice type, so it
            // follows whatever description the enum member defines.
            var response = await _restClient.PostAsync("/api/v1/partner-agent/noti/send", null, new
            {
                PartnerId = _sessionMaintainer.Session.PartnerId,
                Kind = noticeType,
                Title = EnumHelper.GetDescription(noticeType),
                Data = content
            }, new { isMulti = false });

            return new ApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse<OrderFiltering>> FindOrderFilteringPolicyAsync()
        {
            var response = await _restClient.GetAsync("/api/v2/partner/agent/order/filtering/policy", null, new { partnerId = _sessionMaintainer.Session.PartnerId });

            return new ApiResponse<OrderFiltering>(response);
        }

        [Auth]
        public async Task<IApiResponse<long?>> UpdateOrderFilteringPolicyAsync(OrderFiltering orderFiltering)
        {
            // The whole OrderFiltering object is the body, while the partner id comes from the
            // session rather than from the object. The result is parsed as a nullable long.
            var response = await _restClient.PostAsync("/api/v2/partner/agent/order/filtering/policy/u", null, orderFiltering, new { partnerId = _sessionMaintainer.Session.PartnerId });

            return new ApiResponse<long?>(response);
        }

        [Auth]
        public async Task<IApiResponse<IEnumerable<PartnerInfo>>> GetMultiPartnersAsync()
        {
            // Session.PartnerInfo must be set because its CityId is read. The list in the payload
            // is converted to PartnerInfo with AutoMapper.
            var response = await _restClient.GetAsync("/api/v2/partner/multi", null, new { agentId = _sessionMaintainer.Session.User.AgentId, cityId = _sessionMaintainer.Session.PartnerInfo.CityId, isMulti = _settingMaintainer.Setting.EnableMultiPartner });

            return new ApiResponse<IEnumerable<PartnerInfo>>(response, res => _mapper.Map<IEnumerable<PartnerInfo>>(res));
        }

        [Auth]
        public async Task<IApiResponse<bool?>> CheckMultiPartnerActivatedAsync(long partnerId)
        {
            var response = await _restClient.GetAsync("/api/v1/partner/multi/check", null, new { isMulti = _settingMaintainer.Setting.EnableMultiPartner, partnerId });

            // As in GetInfoAsync, only an Id of 1 is true.
            return new ApiResponse<bool?>(response, res => res?.Id == 1L);
        }

        [Auth]
        public async Task<IApiResponse<PaymentDeposit>> GetPaymentDepositAsync(long partnerId)
        {
            var url = "/api/v2/partner/deposit/payment/detail";
            var response = await _restClient.GetAsync(url, null, new { partnerId });

            return new ApiResponse<PaymentDeposit>(response);
        }

        [Auth]
        public async Task<IApiResponse<PartnerPerformanceDeposit>> GetPartnerPerformanceDepositAsync(long partnerId)
        {
            var url = "/api/v2/partner/deposit/performance/detail";
            var response = await _restClient.GetAsync(url, null, new { partnerId });

            return new ApiResponse<PartnerPerformanceDeposit>(response);
        }

        [Auth]
        public async Task<IApiResponse<AgentPerformanceDeposit>> GetAgentPerformanceDepositAsync(long agentId)
        {
            var url = "/api/v2/partner/deposit/performance/detail/agent";
            // Unlike the two deposit lookups above, the partner id comes from the session, and
            // only agentId is taken from the caller.
            var response = await _restClient.GetAsync(url, null, new { partnerId = _sessionMaintainer.Session.PartnerId, agentId });

            return new ApiResponse<AgentPerformanceDeposit>(response);
        }
    }
}
