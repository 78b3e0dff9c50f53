/*
 * Wraps partner API calls as API responses. Each method awaits one `_partnerApi` call and passes
 * the raw response to `ApiHelper.CreateApiResponse` along with a payload. The payload is either
 * the response object itself or one property read through `?.`. Two methods may return an empty
 * response before calling the API when multi-partner monitoring is in use with nothing selected.
 * The preemptive-assignment methods take the partner id from
 * `_userSettingsService.User.CurrentPartner`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorviVex.Model.Partner;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service
{
    public partial class PartnerService : IPartnerService
    {
        [Auth]
        public async Task<IApiResponse<ItemList<Domain.Model.Partner>>> GetMultiPartnersDetailAsync(
            long? basePartnerId,
            IEnumerable<long> monitoringPartnerIds)
        {
            if (_userSettingsService.IsUsedMultiPartnerMonitoring)
            {
                // The `!= true` test treats both a null sequence and an empty one as no selection.
                // This check runs only when multi-partner monitoring is on; otherwise null or
                // empty ids go through to the API call.
                if (monitoringPartnerIds?.Any() != true)
                    return ApiHelper.CreateEmptyResponse<ItemList<Domain.Model.Partner>>();
            }

            ManagerFindPartnersRes res = await _partnerApi.GetMultiPartnersDetailAsync(basePartnerId, monitoringPartnerIds);
            // The response object is passed both as the status source and as the payload.
            return ApiHelper.CreateApiResponse<ItemList<Domain.Model.Partner>>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<Operator>> GetOperatorDetailAsync(long? operatorId)
        {
            ManagerGetOperatorDetailRes res = await _partnerApi.GetOperatorDetailAsync(operatorId);
            // `res?.Operator` yields a null payload instead of throwing when the API returns a
            // null response.
            return ApiHelper.CreateApiResponse<Operator>(res, res?.Operator);
        }

        [Auth]
        public async Task<IApiResponse<PartnerPerformanceDeposit>> GetPartnerPerformanceDepositAsync(long partnerId)
        {
            ManagerPartnerPerformanceDepositRes res = await _partnerApi.GetPartnerPerformanceDepositAsync(partnerId);
            return ApiHelper.CreateApiResponse<PartnerPerformanceDeposit>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<PaymentDeposit>> GetPaymentDepositAsync(long partnerId)
        {
            ManagerGetPaymentDepositRes res = await _partnerApi.GetPaymentDepositAsync(partnerId);
            return ApiHelper.CreateApiResponse<PaymentDeposit>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<PreemptiveAssignment>> GetPreemptiveAssignmentAsync()
        {
            // `Id.Value` throws `InvalidOperationException` when the current partner has no id. A
            // signed-in user with a current partner whose id is set is therefore a precondition
            // here.
            ManagerFindPreemptAssignmentRes res = await _partnerApi.GetPreemptAssignmentAsync(_userSettingsService.User.CurrentPartner.Id.Value);
            return ApiHelper.CreateApiResponse<PreemptiveAssignment>(res, res?.PreemptAssignment);
        }

        [Auth]
        public async Task<IApiResponse<PreemptiveAssignmentPolicy>> GetPreemptiveAssignmentPolicyAsync()
        {
            // Same current-partner precondition as `GetPreemptiveAssignmentAsync`.
            ManagerFindPreemptAssignmentPolicyRes res = await _partnerApi.GetPreemptAssignmentPolicyAsync(_userSettingsService.User.CurrentPartner.Id.Value);
            return ApiHelper.CreateApiResponse<PreemptiveAssignmentPolicy>(res, res?.PreemptAssignmentPolicy);
        }

        [Auth]
        public async Task<IApiResponse<Domain.Model.Pubnub>> GetPubnubAsync()
        {
            ManagerGetPubnubRes res = await _partnerApi.GetPubnubAsync();
            return ApiHelper.CreateApiResponse<Domain.Model.Pubnub>(res, res?.Pubnub);
        }

        [Auth]
        public async Task<IApiResponse<UserInfo>> GetUserAsync()
        {
            ManagerGetUserRes res = await _partnerApi.GetUserAsync();
            return ApiHelper.CreateApiResponse<UserInfo>(res, res);
        }

        [Auth]
        public async Task<IApiResponse<WeatherExtraChargePolicy>> GetWeatherExtraChargePolicyAsync(long? partnerId)
        {
            ManagerGetWeatherExtraChargePolicyRes res = await _partnerApi.GetWeatherExtraChargePolicyAsync(partnerId);
            return ApiHelper.CreateApiResponse<WeatherExtraChargePolicy>(res, res?.WeatherExtraChargePolicy);
        }

        [Auth]
        public async Task<IApiResponse<bool?>> IsWeatherExtraChargeEnabledAsync(long? partnerId)
        {
            ManagerIsWeatherExtraChargeEnabledRes res = await _partnerApi.IsWeatherExtraChargeEnabledAsync(partnerId);
            // The payload is a nullable bool. It is null either when the response is null or when
            // `Enabled` itself is null, so callers must handle three states.
            return ApiHelper.CreateApiResponse<bool?>(res, res?.Enabled);
        }

        [Auth]
        public async Task<IApiResponse<ItemList<AgentStats>>> ListAgentStatsAsync(AgentStatsFilter filter)
        {
            // `filter` itself must not be null, since it is dereferenced here. A null monitoring
            // option skips this early return and continues to the API call.
            if (filter.MultiPartnerMonitoringOption?.IsUsedButNotSelected == true)
                return ApiHelper.CreateEmptyResponse<ItemList<AgentStats>>();

            // `Mapper` builds the request from the filter, so any new filter field needs a
            // matching mapping to reach the API.
            ManagerListAgentStatsRes res = await _partnerApi.ListAgentStatsAsync(Mapper.Map<ManagerListAgentStatsReq>(filter));
            return ApiHelper.CreateApiResponse<ItemList<AgentStats>>(res, res);
        }
    }
}
