/*
 * Authenticated partner-service methods that forward each call to the partner API client and wrap
 * the result with ApiHelper.CreateApiResponse. Each method passes the raw response together with
 * the part the caller needs: a list, a flag, a status, or the whole response. Most methods forward
 * their arguments unchanged. GetAgentsWithOrderCountAsync filters and normalises its inputs before
 * calling the API. GetListAgentMcashPendingAsync packs its arguments into a request object first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Application.Service
{
    public partial class PartnerService : IPartnerService
    {
        [Auth]
        public async Task<IApiResponse<System.Collections.Generic.IEnumerable<ObleMex.Core.Domain.Model.AgentOrderCount>>> GetAgentsWithOrderCountAsync(System.Nullable<long> partnerId, string agentName, System.Collections.Generic.List<ObleMex.Core.Domain.Enums.AgentOrderStatus> agentOrderStatuses, System.Collections.Generic.List<ObleMex.Core.Domain.Enums.AgentStatus> agentStatuses, bool otherPartnerAgent, System.Collections.Generic.IEnumerable<long> monitoringPartnerIds)
        {
            // With multi-partner monitoring enabled, a null or empty set of monitored partners
            // gets an empty list straight away, and the API is never called.
            if (_userSettingsService.IsUsedMultiPartnerMonitoring)
            {
                if (monitoringPartnerIds == null || !monitoringPartnerIds.Any())
                {
                    return ApiHelper.CreateEnumerableEmptyResponse<ObleMex.Core.Domain.Model.AgentOrderCount>();
                }
            }

            // A null or empty order-status filter becomes a single EMPTY entry, so the API always
            // gets at least one order status. For example, null ends up as the string list
            // ["EMPTY"] after the ToString projection below.
            if (agentOrderStatuses == null || !agentOrderStatuses.Any())
            {
                agentOrderStatuses = new List<AgentOrderStatus>() { AgentOrderStatus.EMPTY };
            }
            var lstOrder = agentOrderStatuses.Select(x => x.ToString());
            // Unlike order statuses, a missing agent-status filter is left null rather than
            // defaulted, so lstAgent may reach the API as null.
            var lstAgent = agentStatuses?.Select(x => x.ToString());

            var res = await _partnerApi.AgentsWithOrderCountAsync(partnerId, agentName, lstOrder, lstAgent, otherPartnerAgent, monitoringPartnerIds);

            // res?.Agents is null when the API returned no response; CreateApiResponse receives
            // both the raw response and the extracted list.
            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.AgentOrderCount>(res, res?.Agents);
        }
        [Auth]
        public async Task<IApiResponse<System.Collections.Generic.IEnumerable<ObleMex.Core.Domain.Model.Bank>>> GetBanksAsync()
        {
            var res = await _partnerApi.GetBanksAsync();
            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.Bank>(res, res?.Banks);
        }
        [Auth]
        public async Task<IApiResponse> GetCheckAddibleExtraChargeAsync(long partnerId, long orderId)
        {
            var res = await _partnerApi.GetCheckAddibleExtraChargeAsync(partnerId, orderId);
            return ApiHelper.CreateApiResponse(res);
        }
        [Auth]
        public async Task<IApiResponse<bool?>> GetInfoAsync()
        {
            var res = await _partnerApi.GetInfoAsync();
            // Only the NeedChangePassword flag is surfaced from the info response, and it is null
            // when no response came back.
            return ApiHelper.CreateApiResponse<bool?>(res, res?.NeedChangePassword);
        }
        [Auth]
        public async Task<IApiResponse<ObleMex.Core.Domain.Model.McashTransfers>> GetListAgentMcashPendingAsync(System.Nullable<long> agentId, System.Nullable<long> partnerId, System.Nullable<int> page, System.Nullable<int> size)
        {
            // The nullable filters and paging values are copied into a request object, unlike the
            // partner-level list methods, which pass page and size as plain arguments.
            var req = new TorviVex.Model.Partner.ManagerListAgentMcashPendingReq() 
            { 
                AgentId = agentId,
                PartnerId = partnerId,
                Page = page,
                Size = size
            };

            var res = await _partnerApi.ListAgentMcashPendingAsync(req);

            // The whole response object is the payload, so callers get the transfers exactly as
            // the API returned them.
            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.McashTransfers>(res, res);
        }
        [Auth]
        public async Task<IApiResponse<ObleMex.Core.Domain.Model.McashTransfers>> GetListPartnerMcashPendingAsync(int page, int size)
        {
            var res = await _partnerApi.ListPartnerMcashPendingAsync(page, size);

            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.McashTransfers>(res, res);
        }
        /// <summary>
        /// This overload differs from the one above only by passing a nullable partnerId through to
        /// the API.
        /// </summary>
        [Auth]
        public async Task<IApiResponse<ObleMex.Core.Domain.Model.McashTransfers>> GetListPartnerMcashPendingAsync(System.Nullable<long> partnerId, int page, int size)
        {
            var res = await _partnerApi.ListPartnerMcashPendingAsync(partnerId, page, size);

            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.McashTransfers>(res, res);
        }
        [Auth]
        public async Task<IApiResponse<ObleMex.Core.Domain.Model.Mcash>> GetMcashAsync()
        {
            var res = await _partnerApi.GetMcashAsync();
            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.Mcash>(res, res);
        }
        [Auth]
        public async Task<IApiResponse<System.Nullable<ObleMex.Core.Domain.Enums.McashWithdrawAllowStatus>>> GetMcashWithdrawalStatusAsync()
        {
            var res = await _partnerApi.GetMcashWithdrawalStatusAsync();
            // The withdrawal status stays nullable, so a missing response yields a null status
            // instead of a default enum value.
            return ApiHelper.CreateApiResponse<System.Nullable<ObleMex.Core.Domain.Enums.McashWithdrawAllowStatus>>(res, res?.Status);
        }
        [Auth]
        public async Task<IApiResponse<ObleMex.Core.Domain.Model.MetaData>> GetMetaDataAsync()
        {
            var res = await _partnerApi.GetMetaDataAsync();
            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.MetaData>(res, res);
        }
        [Auth]
        public async Task<IApiResponse<System.Collections.Generic.IEnumerable<ObleMex.Core.Domain.Model.PartnerInfo>>> GetMultiPartnersAsync()
        {
            // The call passes true to the API, and only the MonitoringPartners list from the
            // response is returned.
            var res = await _partnerApi.GetMultiPartnersAsync(true);
            return ApiHelper.CreateApiResponse<ObleMex.Core.Domain.Model.PartnerInfo>(res, res?.MonitoringPartners);
        }
    }
}
