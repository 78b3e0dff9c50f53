/*
 * Declares the asynchronous partner-side API: account info, partners, agents, operators,
 * announcements, Mcash withdrawals, pickup delay, weather extra charge, order filtering,
 * multi-partner monitoring, deposits and policies. Each method returns a Task of IApiResponse.
 * That response is generic over the payload when data comes back, and plain for calls such as the
 * Remove, enable and disable ones. Paged searches return ItemList, found through a filter object
 * or through page and size values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Application.Service.Interface
{
    public interface IPartnerService
    {
        Task<IApiResponse<UserInfo>> GetUserAsync();

        Task<IApiResponse<ItemList<Partner>>> FindPartnersAsync(PartnerFilter filter);
        Task<IApiResponse<ItemList<Agent>>> FindAgentsAsync(AgentFilter filter);
        /// <summary>
        /// Unlike FindAgentsAsync, this takes its criteria as separate arguments: an optional
        /// partner, a name, order and duty status lists, a flag for other partners' agents and the
        /// monitored partner ids. It returns agents with their order counts as a plain sequence
        /// rather than an ItemList.
        /// </summary>
        Task<IApiResponse<IEnumerable<AgentOrderCount>>> GetAgentsWithOrderCountAsync(long? partnerId, string agentName, List<AgentOrderStatus> agentOrderStatuses, List<AgentStatus> agentStatuses, bool otherPartnerAgent, IEnumerable<long> monitoringPartnerIds);
        Task<IApiResponse<ItemList<Operator>>> FindOperatorsAsync(OperatorFilter filter);
        Task<IApiResponse<ItemList<Announcement>>> FindAnnouncementsAsync(int page, int size);
        
        Task<IApiResponse<Operator>> AddOperatorAsync(OperatorUpdateInfo newOperator);
        Task<IApiResponse<Agent>> AddAgentAsync(AgentCreateInfo newAgent);

        Task<IApiResponse<Partner>> UpdatePartnerAsync(PartnerUpdateInfo updateInfo);
        Task<IApiResponse<Operator>> UpdateOperatorAsync(OperatorUpdateInfo updateInfo);
        Task<IApiResponse<Agent>> UpdateAgentAsync(AgentUpdateInfo updateInfo);
        /// <summary>
        /// Writes one agent's store id list, and GetAgentUnsharedStoresAsync reads the same agent's
        /// setting back; the bool payload carries the write result.
        /// </summary>
        Task<IApiResponse<bool>> UpdateAgentUnsharedStoresAsync(long agentId, List<long> storeIds);
        Task<IApiResponse<UnsharedStores>> GetAgentUnsharedStoresAsync(long agentId);

        /// <summary>
        /// Removals return only the non-generic IApiResponse, so callers learn the outcome but get
        /// no entity back.
        /// </summary>
        Task<IApiResponse> RemovePartnerAsync(long? partnerId);
        Task<IApiResponse> RemoveOperatorAsync(long? operatorId);
        Task<IApiResponse> RemoveAgentAsync(long? agentId);
        Task<IApiResponse> RemoveAnnouncementAsync(long? announcementId);

        /// <summary>
        /// The payload is a nullable bool, so a response may hold neither true nor false.
        /// </summary>
        Task<IApiResponse<bool?>> CheckUsernameAsync(string username);
        
        Task<IApiResponse<ItemList<PartnerStats>>> ListPartnerStatsAsync(PartnerStatsFilter filter);
        Task<IApiResponse<ItemList<AgentStats>>> ListAgentStatsAsync(AgentStatsFilter filter);

        Task<IApiResponse<Announcement>> SendAnnouncementAsync(Announcement newAnnouncement);
        Task<IApiResponse<Announcement>> MarkAnnouncementReadAsync(long? announcementId);

        Task<IApiResponse<IEnumerable<Bank>>> GetBanksAsync();

        Task<IApiResponse<User>> ChangePasswordAsync(string currentPassword, string newPassword, string userId);

        Task<IApiResponse<Operator>> GetOperatorDetailAsync(long? operatorId);

        /// <summary>
        /// Takes a base partner plus the monitored ids; GetAgentsWithOrderCountAsync accepts the
        /// same monitoringPartnerIds sequence.
        /// </summary>
        Task<IApiResponse<ItemList<Partner>>> GetMultiPartnersDetailAsync(long? basePartnerId, IEnumerable<long> monitoringPartnerIds);

        Task<IApiResponse<Pubnub>> GetPubnubAsync();

        #region Mcash 출금

        Task<IApiResponse<Mcash>> GetMcashAsync();
        Task<IApiResponse<McashTransfers>> GetListAgentMcashPendingAsync(long? agentId, long? partnerId, int? page, int? size);
        /// <summary>
        /// Two overloads: this one has no partner argument and takes required paging, and the next
        /// adds a nullable partnerId. The agent variant above makes paging optional as well.
        /// </summary>
        Task<IApiResponse<McashTransfers>> GetListPartnerMcashPendingAsync(int page, int size);
        Task<IApiResponse<McashTransfers>> GetListPartnerMcashPendingAsync(long? partnerId, int page, int size);
        #endregion

        /// <summary>
        /// Returns a nullable long; UnsetPickupDelayTimeAsync is its counterpart and takes no
        /// arguments.
        /// </summary>
        Task<IApiResponse<long?>> SetPickupDelayTimeAsync(PickupDelayTime pickupDelayAtInMinutes, PickupDelayReason? pickupDelayReason);

        Task<IApiResponse<long?>> UnsetPickupDelayTimeAsync();

        /// <summary>
        /// The weather extra charge calls all take an optional partnerId, and the history query
        /// adds an optional date range and optional paging.
        /// </summary>
        Task<IApiResponse<WeatherExtraChargePolicy>> GetWeatherExtraChargePolicyAsync(long? partnerId);
        Task<IApiResponse<bool?>> IsWeatherExtraChargeEnabledAsync(long? partnerId);
        Task<IApiResponse> EnableWeatherExtraChargeAsync(long? partnerId);
        Task<IApiResponse> DisableWeatherExtraChargeAsync(long? partnerId);
        Task<IApiResponse<ItemList<WeatherExtraCharge>>> FindWeatherExtraChargeHistoryAsync(DateTime? fromDate, DateTime? toDate, long? partnerId, int? page, int? size);

        Task<IApiResponse<string>> UpdateCertificationAsync(string certNum, string recCert);

        Task<IApiResponse<McashWithdrawAllowStatus?>> GetMcashWithdrawalStatusAsync();

        Task<IApiResponse<bool?>> GetInfoAsync();

        /// <summary>
        /// Store notices take a title prefix, title and content, while agent notices take a typed
        /// notice kind and content only.
        /// </summary>
        Task<IApiResponse> SendNoticeToStoreAsync(string titlePrefix, string title, string content);
        Task<IApiResponse> SendNoticeToAgentAsync(PartnerToAgentNoticeType noticeType, string content);

        Task<IApiResponse<OrderFiltering>> FindOrderFilteringPolicyAsync();
        Task<IApiResponse<long?>> UpdateOrderFilteringPolicyAsync(OrderFiltering orderFiltering);

        Task<IApiResponse<IEnumerable<PartnerInfo>>> GetMultiPartnersAsync();
        Task<IApiResponse<bool?>> CheckMultiPartnerActivatedAsync(long partnerId);

        Task<IApiResponse<PaymentDeposit>> GetPaymentDepositAsync(long partnerId);

        Task<IApiResponse<PartnerPerformanceDeposit>> GetPartnerPerformanceDepositAsync(long partnerId);
        Task<IApiResponse<AgentPerformanceDeposit>> GetAgentPerformanceDepositAsync(long agentId);
        /// <summary>
        /// Despite the Get prefix, this returns the non-generic IApiResponse with no payload, for
        /// one partner and order pair.
        /// </summary>
        Task<IApiResponse> GetCheckAddibleExtraChargeAsync(long partnerId, long orderId);
        Task<IApiResponse<PreemptiveAssignmentPolicy>> GetPreemptiveAssignmentPolicyAsync();
        Task<IApiResponse<PreemptiveAssignment>> GetPreemptiveAssignmentAsync();
        /// <summary>
        /// Takes and returns the same PreemptiveAssignment type that GetPreemptiveAssignmentAsync
        /// reads.
        /// </summary>
        Task<IApiResponse<PreemptiveAssignment>> UpdatePreemptiveAssignmentAsync(PreemptiveAssignment preemptiveAssignment);
        Task<IApiResponse<AgentPurchasePermissionEditPolicy>> GetAgentPurchasePermissionEditPolicyAsync(long partnerId);

        Task<IApiResponse<IEnumerable<PartnerAgentGiveUpPolicy>>> GetAgentGiveUpPolicyAsync(long partnerId);

        Task<IApiResponse<MetaData>> GetMetaDataAsync();
    }
}
