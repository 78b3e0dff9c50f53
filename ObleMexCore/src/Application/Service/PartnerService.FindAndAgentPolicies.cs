/*
 * Forwards partner, agent, operator, announcement and policy lookups to the remote `_partnerApi`
 * and wraps each reply in an `IApiResponse` through `ApiHelper`. Filter objects go through
 * `Mapper.Map` into the remote request types, and the remote response is then handed back to
 * `CreateApiResponse`. The agent and operator searches can return an empty response without
 * calling the remote side. The order-filtering lookup takes its partner id from the signed-in
 * user's settings instead of from a parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using TorviVex.Model.Partner;

namespace ObleMex.Core.Application.Service
{
    public partial class PartnerService : IPartnerService
    {
        [Auth]
        public async Task<IApiResponse<ItemList<Domain.Model.Agent>>> FindAgentsAsync(AgentFilter filter)
        {
            // The `?.` with `== true` makes a null option count as false, so a filter with no
            // monitoring option still reaches the remote search. Only an option that is used but
            // has nothing selected stops here.
            if (filter.MultiPartnerMonitoringOption?.IsUsedButNotSelected == true)
            {
                // Returns an empty result without any remote call, because with no partners
                // selected there is nothing to search.
                return ApiHelper.CreateEmptyResponse<ItemList<Domain.Model.Agent>>();
            }

            // The filter is mapped into the remote request type before the call. The same response
            // object is passed as both arguments of `CreateApiResponse`.
            var res = await _partnerApi.FindAgentsAsync(Mapper.Map<ManagerFindAgentsReq>(filter));
            return ApiHelper.CreateApiResponse<ItemList<Domain.Model.Agent>>(res, res);
        }

  
        [Auth]
        public async Task<IApiResponse<ItemList<Announcement>>> FindAnnouncementsAsync(int page, int size)
        {
            ManagerFindAnnouncementsRes res = await _partnerApi.FindAnnouncementsAsync(page, size);
            return ApiHelper.CreateApiResponse<ItemList<Announcement>>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<ItemList<ObleMex.Core.Domain.Model.Operator>>> FindOperatorsAsync(OperatorFilter filter)
        {
            // Same empty-selection short-circuit as in `FindAgentsAsync`: a null option still
            // searches.
            if (filter.MultiPartnerMonitoringOption?.IsUsedButNotSelected == true)
            {
                return ApiHelper.CreateEmptyResponse<ItemList<ObleMex.Core.Domain.Model.Operator>>();
            }
            ManagerFindOperatorsRes res = await _partnerApi.FindOperatorsAsync(Mapper.Map<ManagerFindOperatorsReq>(filter));
            return ApiHelper.CreateApiResponse<ItemList<ObleMex.Core.Domain.Model.Operator>>(res, res);
        }
        

        [Auth]
        public async Task<IApiResponse<OrderFiltering>> FindOrderFilteringPolicyAsync()
        {
            // The partner id is read from `_userSettingsService.User.CurrentPartner`, so a user
            // with a current partner must be set before this is called.
            var res = await _partnerApi.FindOrderFilteringPolicyAsync(_userSettingsService.User.CurrentPartner.Id);
            return ApiHelper.CreateApiResponse<OrderFiltering>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<ItemList<Domain.Model.Partner>>> FindPartnersAsync(PartnerFilter filter)
        {
            var res = await _partnerApi.FindPartnersAsync(Mapper.Map<ManagerFindPartnersReq>(filter));
            return ApiHelper.CreateApiResponse<ItemList<Domain.Model.Partner>>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<ItemList<WeatherExtraCharge>>> FindWeatherExtraChargeHistoryAsync(DateTime? fromDate, DateTime? toDate, long? partnerId, int? page, int? size)
        {
            // The nullable arguments are copied into the request unchanged. No default dates, page
            // or size are filled in here.
            var res = await _partnerApi.FindWeatherExtraChargeHistoryAsync(new ManagerFindWeatherExtraChargeHistoryReq
            {
                FromDate = fromDate,
                ToDate = toDate,
                PartnerId = partnerId,
                Page = page,
                Size = size
            });

            return ApiHelper.CreateApiResponse<ItemList<WeatherExtraCharge>>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<IEnumerable<PartnerAgentGiveUpPolicy>>> GetAgentGiveUpPolicyAsync(long partnerId)
        {
            var res = await _partnerApi.GetAgentGiveUpPolicyAsync(partnerId);
            // Unlike the other methods, the payload is `res?.Data`, a sequence of policies, so a
            // null response passes null as the data instead of throwing.
            return ApiHelper.CreateApiResponse<PartnerAgentGiveUpPolicy>(res, res?.Data);
        }

        [Auth]
        public async Task<IApiResponse<AgentPerformanceDeposit>> GetAgentPerformanceDepositAsync(long agentId)
        {
            var res = await _partnerApi.GetAgentPerformanceDepositAsync(agentId);
            // The raw response object is passed for both arguments.
            return ApiHelper.CreateApiResponse<AgentPerformanceDeposit>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<AgentPurchasePermissionEditPolicy>> GetAgentPurchasePermissionEditPolicyAsync(long partnerId)
        {
            var res = await _partnerApi.GetAgentPurchasePermissionEditPolicyAsync(partnerId);
            return ApiHelper.CreateApiResponse<AgentPurchasePermissionEditPolicy>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<UnsharedStores>> GetAgentUnsharedStoresAsync(long agentId)
        {
            var res = await _partnerApi.GetAgentUnsharedStoresAsync(agentId);
            // Same wrapping as the other single-object lookups.
            return ApiHelper.CreateApiResponse<UnsharedStores>(res, res);
        }
    }
}
