using TorviVex.Api.Interface;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service
{
    /// <summary>
    /// Partner(파트너사, 위탁사) 관련 API를 처리하는 서비스
    /// </summary>
    public partial class PartnerService : IPartnerService
    {
        /// <summary>
        /// Both dependencies are stored as given with no null check, so a null passed here only
        /// fails later when a partial-class method first uses the field.
        /// </summary>
        private readonly IUserSettingsService _userSettingsService;
        private readonly IPartnerApi _partnerApi;

        public PartnerService(IUserSettingsService userSettingsService, IPartnerApi partnerApi)
        {
            _userSettingsService = userSettingsService;
            _partnerApi = partnerApi;
        }
    }
}
