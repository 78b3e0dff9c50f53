/*
 * Wraps partner operations as service calls: listing stats, marking, sending and removing
 * announcements, removing agents, operators and partners, sending notices, and setting or clearing
 * a pickup delay. Apart from the stats call's early return, each method forwards its arguments to
 * the injected partner API, mapping them to request types where needed. ApiHelper then turns the
 * reply into an IApiResponse. The two notice methods also read the current partner id from the
 * user settings service, so that user must have a current partner with an id before they are
 * called.
 */
using System;
using System.Threading.Tasks;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using TorviVex.Api.Interface;
using TorviVex.Model;
using TorviVex.Model.Partner;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Application.Service.Interface;

namespace ObleMex.Core.Application.Service
{
    public partial class PartnerService : IPartnerService
    {
        [Auth]
        public async Task<IApiResponse<ItemList<PartnerStats>>> ListPartnerStatsAsync(PartnerStatsFilter filter)
        {
            // Always return an empty response if the filter is set to no operator, no zones, or no partners
            if (filter.MultiPartnerMonitoringOption?.IsUsedButNotSelected ?? false) return ApiHelper.CreateEmptyResponse<ItemList<PartnerStats>>();

            // The domain filter is converted to the API request type through Mapper before the
            // call.
            var response = await _partnerApi.ListPartnerStatsAsync(Mapper.Map<ManagerListPartnerStatsReq>(filter));

            // The reply is passed both as the response and as the payload, since the reply itself
            // is the item list.
            return ApiHelper.CreateApiResponse<ItemList<PartnerStats>>(response, response);
        }

        [Auth]
        public async Task<IApiResponse<Announcement>> MarkAnnouncementReadAsync(long? announcementId)
        {
            var response = await _partnerApi.MarkAnnouncementReadAsync(announcementId);

            // The null-conditional keeps a null reply from throwing here; the payload is the
            // announcement nested inside the reply.
            return ApiHelper.CreateApiResponse<Announcement>(response, response?.Announcement);
        }

        [Auth]
        public async Task<IApiResponse> RemoveAgentAsync(long? agentId)
        {
            var response = await _partnerApi.RemoveAgentAsync(agentId);

            return ApiHelper.CreateApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse> RemoveAnnouncementAsync(long? announcementId)
        {
            var response = await _partnerApi.RemoveAnnouncementAsync(announcementId);

            return ApiHelper.CreateApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse> RemoveOperatorAsync(long? operatorId)
        {
            var response = await _partnerApi.RemoveOperatorAsync(operatorId);

            return ApiHelper.CreateApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse> RemovePartnerAsync(long? partnerId)
        {
            var response = await _partnerApi.RemovePartnerAsync(partnerId);

            return ApiHelper.CreateApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse<Announcement>> SendAnnouncementAsync(Announcement newAnnouncement)
        {
            var response = await _partnerApi.SendAnnouncementAsync(Mapper.Map<ManagerSendAnnouncementReq>(newAnnouncement));

            return ApiHelper.CreateApiResponse<Announcement>(response, response?.Announcement);
        }

        [Auth]
        public async Task<IApiResponse> SendNoticeToAgentAsync(PartnerToAgentNoticeType noticeType, string content)
        {
            // The notice type enum is sent as its enum-member string value. The partner id is
            // passed separately, and Id.Value throws InvalidOperationException if the current
            // partner's id is null.
            var response = await _partnerApi.SendNoticeToAgentAsync(new ManagerNoticeToAgentReq { NoticeType = Mapper.GetEnumMemberValue(noticeType), Content = content }, _userSettingsService.User.CurrentPartner.Id.Value);

            return ApiHelper.CreateApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse> SendNoticeToStoreAsync(string titlePrefix, string title, string content)
        {
            var response = await _partnerApi.SendNoticeToStoreAsync(new ManagerNoticeToStoreReq { TitlePrefix = titlePrefix, Title = title, Content = content }, _userSettingsService.User.CurrentPartner.Id.Value);

            return ApiHelper.CreateApiResponse(response);
        }

        [Auth]
        public async Task<IApiResponse<long?>> SetPickupDelayTimeAsync(PickupDelayTime pickupDelayAtInMinutes, PickupDelayReason? pickupDelayReason)
        {
            // Casting the enum to int? sends its numeric value as the minute count. The reason is
            // sent as its localized description text, or null when no reason is given.
            var response = await _partnerApi.SetPickupDelayTimeAsync(new ManagerPickupDelayTimeReq { PickupDelayAtInMinutes = (int?)pickupDelayAtInMinutes, PickupDelayReason = pickupDelayReason?.GetLocalizedDescription() });

            // The payload is the remaining seconds carried in the reply's error object. It is null
            // when the reply or its error is null.
            return ApiHelper.CreateApiResponse<long?>(response, response?.Error?.RemainingSeconds);
        }

        [Auth]
        public async Task<IApiResponse<long?>> UnsetPickupDelayTimeAsync()
        {
            var response = await _partnerApi.UnsetPickupDelayTimeAsync();
            // This uses the same payload rule as setting a delay: remaining seconds from the
            // error, otherwise null.
            return ApiHelper.CreateApiResponse<long?>(response, response?.Error?.RemainingSeconds);
        }
    }
}
