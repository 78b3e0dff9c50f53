/*
 * Each method sends one partner-side update to the partner API and turns the reply into an
 * IApiResponse through ApiHelper.CreateApiResponse, choosing which field of the reply becomes the
 * payload. Domain inputs are converted to request types with Mapper.Map or built inline, and some
 * calls add the current partner id from _userSettingsService.User.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TorviVex.Model;
using TorviVex.Model.Partner;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service
{
    public partial class PartnerService : IPartnerService
    {
        [Auth]
        public async Task<IApiResponse<long?>> UpdateOrderFilteringPolicyAsync(OrderFiltering orderFiltering)
        {
            // The current partner id goes as its own argument beside the mapped filtering request.
            var response = await _partnerApi.UpdateOrderFilteringPolicyAsync(
                Mapper.Map<OrderFilteringReq>(orderFiltering), _userSettingsService.User.CurrentPartner.Id);

            // The payload is the error's RemainingSeconds, so it is null whenever the response,
            // its Error or that value is null.
            return ApiHelper.CreateApiResponse<long?>(response, ((TimeLimitResponse)response)?.Error?.RemainingSeconds);
        }
        [Auth]
        public async Task<IApiResponse<Domain.Model.PreemptiveAssignment>> UpdatePreemptiveAssignmentAsync(Domain.Model.PreemptiveAssignment preemptiveAssignment)
        {
            var request = Mapper.Map<ManagerEnablePreemptAssignmentReq>(preemptiveAssignment);
            // Here the partner id is set on the request body itself, after mapping, so a mapped
            // value would be overwritten.
            request.PartnerId = _userSettingsService.User.CurrentPartner.Id.Value;

            var response = await _partnerApi.UpdatePreemptAssignmentAsync(request);

            // The reply is read as ManagerFindPreemptAssignmentRes and its PreemptAssignment
            // becomes the payload.
            return ApiHelper.CreateApiResponse<Domain.Model.PreemptiveAssignment>(response, ((ManagerFindPreemptAssignmentRes)response)?.PreemptAssignment);
        }
        [Auth]
        public async Task<IApiResponse<Domain.Model.Agent>> UpdateAgentAsync(AgentUpdateInfo updateInfo)
        {
            // The agent id is passed separately from the mapped request body.
            var response = await _partnerApi.UpdateAgentAsync(updateInfo.AgentId,
                Mapper.Map<ManagerUpdateAgentReq>(updateInfo));

            return ApiHelper.CreateApiResponse<Domain.Model.Agent>(response, response?.Agent);

        }
        [Auth]
        public async Task<IApiResponse<bool>> UpdateAgentUnsharedStoresAsync(long agentId, List<long> storeIds)
        {
            // The body carries only the store id list, passed through as given.
            var response = await _partnerApi.UpdateAgentUnsharedStoresAsync(agentId,
                new ManagerUpdateAgentUnsharedStoresReq
                {
                    UnsharedStoreIds = storeIds,
                });

            // The payload is the reply's Modified flag, null-propagated when the response is null.
            return ApiHelper.CreateApiResponse<bool>(response, response?.Modified);

        }
        // 인증번호 등록, 수정
        [Auth]
        public async Task<IApiResponse<string>> UpdateCertificationAsync(string certNum, string recCert)
        {
            // Both certificate values go into the request unmapped.
            var response = await _partnerApi.UpdateCertificationAsync(new ManagerUpdateCertificationReq
            {
                CertNum = certNum,
                RecCert = recCert,
            });

            return ApiHelper.CreateApiResponse<string>(response, response?.CertId);

        }

        [Auth]
        public async Task<IApiResponse<Domain.Model.Partner>> UpdatePartnerAsync(PartnerUpdateInfo updateInfo)
        {
            // No partner id is added here; the request holds only what the mapping produces.
            var response = await _partnerApi.UpdatePartnerAsync(Mapper.Map<ManagerUpdatePartnerReq>(updateInfo));

            return ApiHelper.CreateApiResponse<Domain.Model.Partner>(response, response?.Partner);
        }
        [Auth]
        public async Task<IApiResponse<Domain.Model.Operator>> UpdateOperatorAsync(OperatorUpdateInfo updateInfo)
        {
            var response = await _partnerApi.UpdateOperatorAsync(Mapper.Map<ManagerUpdateOperatorReq>(updateInfo));

            return ApiHelper.CreateApiResponse<Domain.Model.Operator>(response, response?.Operator);
        }
    }
}
