/*
 * Fetches two things from the partner API for the signed-in user's current partner: the list of
 * cargo owner names and a filtered extra-charge history. RefreshCargoOwnersAsync stores the names
 * in CargoOwners. FindCargoOwnersHistoriesAsync writes the partner id onto the caller's filter,
 * maps the filter to a request and wraps the reply through ApiHelper. Both read the partner id
 * from the user settings service at call time, so they follow a partner switch without a new
 * instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using TorviVex.Api.Interface;
using TorviVex.Model.Partner;

namespace ObleMex.Core.Application.Service
{
    public class AgentPersonalExtraChargeService : IAgentPersonalExtraChargeService
    {
        private readonly IUserSettingsService _userSettingsService;
        private readonly IPartnerApi _partnerApi;

        /// <summary>
        /// Stays null until a refresh succeeds and keeps its last list when a later refresh fails.
        /// </summary>
        public List<string> CargoOwners { get; private set; }

        public AgentPersonalExtraChargeService(IUserSettingsService userSettingsService, IPartnerApi partnerApi)
        {
            _userSettingsService = userSettingsService;
            _partnerApi = partnerApi;
        }

        [Auth]
        public async Task RefreshCargoOwnersAsync()
        {
            CargoOwnersRes response = await _partnerApi.GetCargoOwnersAsync((long)_userSettingsService.User.CurrentPartner.Id);
            // Any result other than true leaves CargoOwners as it was.
            if (response.Success == true)
            {
                CargoOwners = response.CargoOwnerNames;
            }
        }

        [Auth]
        public async Task<IApiResponse<ItemList<AgentPersonalExtraChargeHistory>>> FindCargoOwnersHistoriesAsync(AgentPersonalExtraChargeHistoriesFilter filter)
        {
            // This changes the caller's filter object, and any PartnerId the caller set is
            // replaced before mapping.
            filter.PartnerId = (long)_userSettingsService.User.CurrentPartner.Id;
            CargoOwnersHistoriesRes response = await _partnerApi.FindCargoOwnersHistoriesAsync(Mapper.Map<CargoOwnersHistoriesReq>(filter));
            return ApiHelper.CreateApiResponse<ItemList<AgentPersonalExtraChargeHistory>>(response, response);
        }
    }
}
