/*
 * Forwards partner management requests to an injected IPartnerApi and wraps each reply in an
 * IApiResponse. Each method builds or maps a request object, awaits the matching API call, then
 * hands the raw reply and one payload field to ApiHelper.CreateApiResponse. The null-conditional
 * access means the payload is null whenever the reply is null. Every method here except
 * CheckMultiPartnerActivatedAsync carries the Auth attribute.
 */
using System.Threading.Tasks;
using TorviVex.Api.Interface;
using TorviVex.Model.Partner;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service
{
    /// <summary>
    /// Partner(파트너사, 위탁사) 관련 API를 처리하는 서비스
    /// </summary>
    public partial class PartnerService : IPartnerService
    {
        private readonly IUserSettingsService _userSettingsService;
        private readonly IPartnerApi _partnerApi;

        public PartnerService(IUserSettingsService userSettingsService, IPartnerApi partnerApi)
        {
            _userSettingsService = userSettingsService;
            _partnerApi = partnerApi;
        }

        [Auth]
        public async Task<IApiResponse<Agent>> AddAgentAsync(AgentCreateInfo newAgent)
        {
            // Mapper.Map turns the application-side AgentCreateInfo into the API's
            // ManagerAddAgentReq, so fields that the mapping leaves out never reach the API.
            var res = await _partnerApi.AddAgentAsync(Mapper.Map<ManagerAddAgentReq>(newAgent));
            return ApiHelper.CreateApiResponse<Agent>(res, res?.Agent);
        }

        [Auth]
        public async Task<IApiResponse<Operator>> AddOperatorAsync(OperatorUpdateInfo newOperator)
        {
            var res = await _partnerApi.AddOperatorAsync(Mapper.Map<ManagerAddOperatorReq>(newOperator));
            return ApiHelper.CreateApiResponse<Operator>(res, res?.Operator);
        }

        [Auth]
        public async Task<IApiResponse<User>> ChangePasswordAsync(string currentPassword, string newPassword, string userId=null)
        {
            // userId defaults to null, so a caller that omits it sends a request whose Username is
            // null.
            var res = await _partnerApi.ChangePasswordAsync(new ManagerChangePasswordReq
            {
                CurrentPassword = currentPassword,
                NewPassword = newPassword,
                Username = userId
            });
            return ApiHelper.CreateApiResponse<User>(res, res?.User);
        }

        /// <summary>
        /// Unlike its siblings, this method has no Auth attribute and passes the raw partnerId
        /// instead of a request object.
        /// </summary>
        public async Task<IApiResponse<bool?>> CheckMultiPartnerActivatedAsync(long partnerId)
        {
            var res = await _partnerApi.CheckMultiPartnerActivatedAsync(partnerId);
            // IsActivated is carried as bool?, so the result can be true, false or null, and it is
            // null when res itself is null.
            return ApiHelper.CreateApiResponse<bool?>(res, res?.IsActivated);
        }

        [Auth]
        public async Task<IApiResponse<bool?>> CheckUsernameAsync(string username)
        {
            var res = await _partnerApi.CheckUsernameAsync(new ManagerCheckUsernameReq { Username = username });
            return ApiHelper.CreateApiResponse<bool?>(res, res?.CanUse);
        }

        [Auth]
        public async Task<IApiResponse> DisableWeatherExtraChargeAsync(long? partnerId=null)
        {
            // A null partnerId is passed through unchanged as the request's PartnerId.
            var res = await _partnerApi.DisableWeatherExtraChargeAsync(new ManagerDisableWeatherExtraChargeReq { PartnerId = partnerId });
            // The non-generic overload is used because no payload is taken from the reply, only
            // its status.
            return ApiHelper.CreateApiResponse(res);
        }

        [Auth]
        public async Task<IApiResponse> EnableWeatherExtraChargeAsync(long? partnerId=null)
        {
            var res = await _partnerApi.EnableWeatherExtraChargeAsync(new ManagerEnableWeatherExtraChargeReq { PartnerId = partnerId });
            return ApiHelper.CreateApiResponse(res);
        }
    }
}
