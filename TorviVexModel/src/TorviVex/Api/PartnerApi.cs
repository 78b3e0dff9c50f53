/*
 * Sends requests to the manager endpoints under /api/manager/v1 through one Flurl-based client.
 * Every method builds a path relative to the shared RestClient and attaches a bearer token from
 * GetToken(). It then adds query parameters or a JSON body, sends the request and deserializes the
 * JSON reply into a model type. The class declares no fields of its own, so calls do not depend on
 * each other and may run in any order; nothing here caches results or retries. Methods return
 * Flurl's task without awaiting it, so HTTP and deserialization failures appear when the caller
 * awaits, while errors in building arguments are thrown at the call itself.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Flurl;
using Flurl.Http;

namespace TorviVex.Api
{
    /// <summary>
    /// Implements IPartnerApi by mapping each interface method to one request. The HTTP verb, and
    /// whether arguments go in the path, the query string or a JSON body, is fixed per method and
    /// must match the server route.
    /// </summary>
    public class PartnerApi : ApiBase, Interface.IPartnerApi
    {
        /// <summary>
        /// Builds a LastMileClient from apiConfig.ServerUrl and hands it to ApiBase together with
        /// apiConfig.GetAccessToken. Every relative path below is requested through that client via
        /// RestClient.
        /// </summary>
        public PartnerApi(Interface.IApiConfig apiConfig) : base(new Client.LastMileClient(apiConfig.ServerUrl), apiConfig.GetAccessToken)
        {
        }
        
        /// <inheritdoc/>
        public Task<Model.Partner.AdminListPartnerMcashPendingRes> ListPartnerMcashPendingAsync(long? partnerId, int page, int size)
        {
            // A null partnerId interpolates as an empty string, so the path becomes
            // /partners//mcash-pending instead of failing locally. page and size are non-nullable
            // ints, so NullValueHandling.Remove never drops them; page 0 and size 20 go out as
            // page=0&size=20.
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}/mcash-pending")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("page", page, NullValueHandling.Remove)
                .SetQueryParam("size", size, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.AdminListPartnerMcashPendingRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerListPartnerMcashPendingRes> ListPartnerMcashPendingAsync(int page, int size)
        {
            // Calls with two ints resolve to this overload and target /partners/mcash-pending. The
            // three-argument overload above targets one partner's sub-path and deserializes into a
            // different response type.
            return this.RestClient.Request($"/api/manager/v1/partners/mcash-pending")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("page", page, NullValueHandling.Remove)
                .SetQueryParam("size", size, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.ManagerListPartnerMcashPendingRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.PartnerAgentsWithOrderCountRes> AgentsWithOrderCountAsync(
            long? partnerId,
            string agentName,
            IEnumerable<string> agentOrderStatuses,
            IEnumerable<string> statuses,
            bool? otherPartnerAgent,
            IEnumerable<long> monitoringPartnerIds)
        {
            // Two list encodings are mixed here. agentOrderStatuses and statuses are joined into
            // one comma-separated value, so ["A","B"] becomes the single value A,B.
            // monitoringPartnerIds is passed as a collection, which Flurl expands into one
            // repeated parameter per element: [3,7] gives
            // multiPartnerMonitoringIds=3&multiPartnerMonitoringIds=7. string.Join throws
            // ArgumentNullException on a null list, and since the method is not async that
            // exception escapes from the call itself; an empty list joins to an empty string. A
            // null partnerId, otherPartnerAgent or monitoringPartnerIds removes its parameter.
            return this.RestClient.Request("/api/manager/v1/monitoring/agents-with-order-count")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("partnerId", partnerId, NullValueHandling.Remove)
                .SetQueryParam("agentName", agentName)
                .SetQueryParam("agentOrderStatuses", string.Join(",", agentOrderStatuses))
                .SetQueryParam("statuses", string.Join(",", statuses))
                .SetQueryParam("otherPartnerAgent", otherPartnerAgent, NullValueHandling.Remove)
                .SetQueryParam("multiPartnerMonitoringIds", monitoringPartnerIds, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.PartnerAgentsWithOrderCountRes>();
        }
        /// <inheritdoc/>
        public Task<Model.TimeLimitResponse> UnsetPickupDelayTimeAsync()
        {
            // Clears the pickup delay with a bodiless DELETE on the same path that
            // SetPickupDelayTimeAsync writes with PUT. Both methods deserialize into
            // TimeLimitResponse.
            return this.RestClient.Request("/api/manager/v1/settings/pickup-delay")
                .WithOAuthBearerToken(this.GetToken())
                .DeleteAsync()
                .ReceiveJson<Model.TimeLimitResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerAddAgentRes> AddAgentAsync(Model.Partner.ManagerAddAgentReq req)
        {
            // Creates an agent from the serialized req. Unlike the update, remove and
            // unshared-store calls, no agent id appears in this path.
            return this.RestClient.Request("/api/manager/v1/agents")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerAddAgentRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerAddOperatorRes> AddOperatorAsync(Model.Partner.ManagerAddOperatorReq req)
        {
            // Follows the same pattern as AddAgentAsync on the operators collection.
            // FindOperatorsAsync, UpdateOperatorAsync and RemoveOperatorAsync use /operators/find
            // and /operators/{id} beneath it.
            return this.RestClient.Request("/api/manager/v1/operators")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerAddOperatorRes>();
        }
        
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerChangePasswordRes> ChangePasswordAsync(Model.Partner.ManagerChangePasswordReq req)
        {
            // The password change travels in the POST body rather than in query parameters, so its
            // values are not part of the URL.
            return this.RestClient.Request("/api/manager/v1/accounts/change-password")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerChangePasswordRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerCheckUsernameRes> CheckUsernameAsync(Model.Partner.ManagerCheckUsernameReq req)
        {
            // Sends the username check as a JSON body; the outcome is read from the deserialized
            // ManagerCheckUsernameRes.
            return this.RestClient.Request("/api/manager/v1/accounts/check-username")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerCheckUsernameRes>();
        }
        /// <inheritdoc/>
        public Task<Model.BaseResponse> DisableWeatherExtraChargeAsync(Model.Partner.ManagerDisableWeatherExtraChargeReq req)
        {
            // Flurl's DeleteAsync takes no content, so SendJsonAsync with HttpMethod.Delete sends
            // req as the body of a DELETE. EnableWeatherExtraChargeAsync POSTs to this same path
            // and IsWeatherExtraChargeEnabledAsync GETs it, so the verb alone selects the
            // operation.
            return this.RestClient.Request("/api/manager/v1/settings/weather-extra-charge")
                .WithOAuthBearerToken(this.GetToken())
                .SendJsonAsync(HttpMethod.Delete, req)
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.BaseResponse> EnableWeatherExtraChargeAsync(Model.Partner.ManagerEnableWeatherExtraChargeReq req)
        {
            // Enables the surcharge by POSTing req to the path shared with the DELETE above; the
            // reply deserializes only into the generic BaseResponse.
            return this.RestClient.Request("/api/manager/v1/settings/weather-extra-charge")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindAgentsRes> FindAgentsAsync(Model.Partner.ManagerFindAgentsReq req)
        {
            // Sends the agent search criteria as a JSON body to /agents/find, a sub-path of the
            // collection that AddAgentAsync posts to.
            return this.RestClient.Request("/api/manager/v1/agents/find")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerFindAgentsRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindAnnouncementsRes> FindAnnouncementsAsync(int page, int size)
        {
            // Announcements are paged through the query string. A GET here lists them and
            // SendAnnouncementAsync POSTs to the same path to create one, so changing this path
            // affects both operations.
            return this.RestClient.Request("/api/manager/v1/announcements")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("page", page, NullValueHandling.Remove)
                .SetQueryParam("size", size, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.ManagerFindAnnouncementsRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindOperatorsRes> FindOperatorsAsync(Model.Partner.ManagerFindOperatorsReq req)
        {
            // Sends the operator search criteria in the JSON body of a POST rather than in the
            // query.
            return this.RestClient.Request("/api/manager/v1/operators/find")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerFindOperatorsRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindPartnersRes> FindPartnersAsync(Model.Partner.ManagerFindPartnersReq req)
        {
            // Returns the same ManagerFindPartnersRes type as GetMultiPartnersDetailAsync, which
            // reaches it with a GET and query parameters instead of a POSTed filter.
            return this.RestClient.Request("/api/manager/v1/partners/find")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerFindPartnersRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindWeatherExtraChargeHistoryRes> FindWeatherExtraChargeHistoryAsync(Model.Partner.ManagerFindWeatherExtraChargeHistoryReq req)
        {
            // History queries POST their filter to a sub-path of the weather-extra-charge setting
            // path.
            return this.RestClient.Request("/api/manager/v1/settings/weather-extra-charge/history")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerFindWeatherExtraChargeHistoryRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetBanksRes> GetBanksAsync()
        {
            // Takes no arguments, so the bearer token is the only caller-specific input.
            return this.RestClient.Request("/api/manager/v1/codes/banks")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetBanksRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetInfoRes> GetInfoAsync()
        {
            // Reads /accounts/info, a different resource from /accounts read by GetUserAsync; each
            // has its own response type.
            return this.RestClient.Request("/api/manager/v1/accounts/info")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetInfoRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetMcashRes> GetMcashAsync()
        {
            // The mcash balance and its withdrawal status are two separate GETs, so a caller that
            // needs both makes two round trips.
            return this.RestClient.Request("/api/manager/v1/mcash")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetMcashRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetMcashWithdrawAllowStatusRes> GetMcashWithdrawalStatusAsync()
        {
            return this.RestClient.Request("/api/manager/v1/mcash/withdraw-allow-status")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetMcashWithdrawAllowStatusRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetOperatorDetailRes> GetOperatorDetailAsync(long? operatorId)
        {
            // A null operatorId interpolates as empty, which leaves the path /operators/ with a
            // trailing slash and no id.
            return this.RestClient.Request($"/api/manager/v1/operators/{operatorId}")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetOperatorDetailRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindPartnersRes> GetMultiPartnersDetailAsync(long? basePartnerId, IEnumerable<long> monitoringPartnerIds)
        {
            // basePartnerId is sent as partnerId, and each element of monitoringPartnerIds becomes
            // a repeated multiPartnerMonitoringIds parameter. When both are null, both parameters
            // are removed and the request is a bare GET on /partners.
            return this.RestClient.Request($"/api/manager/v1/partners")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("partnerId", basePartnerId, NullValueHandling.Remove)
                .SetQueryParam("multiPartnerMonitoringIds", monitoringPartnerIds, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.ManagerFindPartnersRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetPubnubRes> GetPubnubAsync()
        {
            return this.RestClient.Request("/api/manager/v1/partners/pubnub")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetPubnubRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetUserRes> GetUserAsync()
        {
            return this.RestClient.Request("/api/manager/v1/accounts")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetUserRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetWeatherExtraChargePolicyRes> GetWeatherExtraChargePolicyAsync(long? partnerId)
        {
            // partnerId is optional; when it is null the query parameter is removed and the
            // request carries only the bearer token.
            return this.RestClient.Request("/api/manager/v1/settings/weather-extra-charge/policy")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("partnerId", partnerId, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.ManagerGetWeatherExtraChargePolicyRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerIsWeatherExtraChargeEnabledRes> IsWeatherExtraChargeEnabledAsync(long? partnerId)
        {
            // Reads the enabled flag from the path that the enable and disable calls use with POST
            // and DELETE. A null partnerId omits the query parameter.
            return this.RestClient.Request("/api/manager/v1/settings/weather-extra-charge")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("partnerId", partnerId, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.ManagerIsWeatherExtraChargeEnabledRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerListAgentMcashPendingRes> ListAgentMcashPendingAsync(Model.Partner.ManagerListAgentMcashPendingReq req)
        {
            // Lists pending agent mcash with a POST and filter body, whereas the two partner
            // mcash-pending lists above page through the query string with GET.
            return this.RestClient.Request("/api/manager/v1/partners/agent-mcash-pending")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerListAgentMcashPendingRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerListAgentStatsRes> ListAgentStatsAsync(Model.Partner.ManagerListAgentStatsReq req)
        {
            // Agent statistics and partner statistics both sit under /partners and both take their
            // filter as a JSON body, each with its own request and response types.
            return this.RestClient.Request("/api/manager/v1/partners/list-agent-stats")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerListAgentStatsRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerListPartnerStatsRes> ListPartnerStatsAsync(Model.Partner.ManagerListPartnerStatsReq req)
        {
            return this.RestClient.Request("/api/manager/v1/partners/list-partner-stats")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerListPartnerStatsRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerMarkAnnouncementReadRes> MarkAnnouncementReadAsync(long? announcementId)
        {
            // PostAsync(null) sends a POST without content. The announcement id is the only input
            // and sits in the path, so a null id produces /announcements//read.
            return this.RestClient.Request($"/api/manager/v1/announcements/{announcementId}/read")
                .WithOAuthBearerToken(this.GetToken())
                .PostAsync(null)
                .ReceiveJson<Model.Partner.ManagerMarkAnnouncementReadRes>();
        }
        /// <inheritdoc/>
        public Task<Model.BaseResponse> RemoveAgentAsync(long? agentId)
        {
            // Removal is a bodiless DELETE on the agent's path. As with every Flurl call here, a
            // non-success status surfaces as FlurlHttpException when the task is awaited, not as a
            // BaseResponse.
            return this.RestClient.Request($"/api/manager/v1/agents/{agentId}")
                .WithOAuthBearerToken(this.GetToken())
                .DeleteAsync()
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.BaseResponse> RemoveAnnouncementAsync(long? announcementId)
        {
            return this.RestClient.Request($"/api/manager/v1/announcements/{announcementId}")
                .WithOAuthBearerToken(this.GetToken())
                .DeleteAsync()
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.BaseResponse> RemoveOperatorAsync(long? operatorId)
        {
            return this.RestClient.Request($"/api/manager/v1/operators/{operatorId}")
                .WithOAuthBearerToken(this.GetToken())
                .DeleteAsync()
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <summary>
        /// Uses the same bodiless DELETE pattern as the other remove calls, on
        /// /partners/{partnerId}; a null id leaves the path /partners/ with no id.
        /// </summary>
        public Task<Model.BaseResponse> RemovePartnerAsync(long? partnerId)
        {
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}")
                .WithOAuthBearerToken(this.GetToken())
                .DeleteAsync()
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerSendAnnouncementRes> SendAnnouncementAsync(Model.Partner.ManagerSendAnnouncementReq req)
        {
            // Creates an announcement by POSTing to the same path that FindAnnouncementsAsync
            // reads with GET.
            return this.RestClient.Request("/api/manager/v1/announcements")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerSendAnnouncementRes>();
        }
        /// <inheritdoc/>
        public Task<Model.TimeLimitResponse> SetPickupDelayTimeAsync(Model.Partner.ManagerPickupDelayTimeReq req)
        {
            // A PUT replaces the pickup delay, and UnsetPickupDelayTimeAsync clears it with DELETE
            // on the same path.
            return this.RestClient.Request("/api/manager/v1/settings/pickup-delay")
                .WithOAuthBearerToken(this.GetToken())
                .PutJsonAsync(req)
                .ReceiveJson<Model.TimeLimitResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerUpdateCertificationRes> UpdateCertificationAsync(Model.Partner.ManagerUpdateCertificationReq req)
        {
            return this.RestClient.Request("/api/manager/v1/accounts/update-certification")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerUpdateCertificationRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerUpdateOperatorRes> UpdateOperatorAsync(Model.Partner.ManagerUpdateOperatorReq req)
        {
            // The route id is read from req.OperatorId, so a null req throws
            // NullReferenceException at the call before any request is built. The same object is
            // also the PUT body, so the path and the payload come from one source.
            return this.RestClient.Request($"/api/manager/v1/operators/{req.OperatorId}")
                .WithOAuthBearerToken(this.GetToken())
                .PutJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerUpdateOperatorRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerUpdatePartnerRes> UpdatePartnerAsync(Model.Partner.ManagerUpdatePartnerReq req)
        {
            // Has the same shape as UpdateOperatorAsync: the partner id in the path comes from
            // req.PartnerId, and req itself is the PUT body.
            return this.RestClient.Request($"/api/manager/v1/partners/{req.PartnerId}")
                .WithOAuthBearerToken(this.GetToken())
                .PutJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerUpdatePartnerRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerUpdateAgentRes> UpdateAgentAsync(long agentId, Model.Partner.ManagerUpdateAgentReq req)
        {
            // Unlike the operator and partner updates, the agent id is a separate argument. The
            // path uses only agentId, so nothing ties it to any id carried inside req.
            return this.RestClient.Request($"/api/manager/v1/agents/{agentId}")
                .WithOAuthBearerToken(this.GetToken())
                .PutJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerUpdateAgentRes>();
        }

        /// <summary>
        /// Replaces an agent's unshared-store list with a PUT; GetAgentUnsharedStoresAsync reads
        /// the same path with GET.
        /// </summary>
        public Task<Model.Partner.ManagerUpdateAgentUnsharedStoresRes> UpdateAgentUnsharedStoresAsync(long agentId, Model.Partner.ManagerUpdateAgentUnsharedStoresReq req)
        {
            return this.RestClient.Request($"/api/manager/v1/agents/{agentId}/unshared-stores")
                .WithOAuthBearerToken(this.GetToken())
                .PutJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerUpdateAgentUnsharedStoresRes>();
        }

        /// <summary>
        /// Reads the list that UpdateAgentUnsharedStoresAsync writes. agentId is non-nullable, so
        /// the path always carries a number.
        /// </summary>
        public Task<Model.Partner.ManagerGetAgentUnsharedStoresRes> GetAgentUnsharedStoresAsync(long agentId)
        {
            return this.RestClient.Request($"/api/manager/v1/agents/{agentId}/unshared-stores")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetAgentUnsharedStoresRes>();
        }

        /// <inheritdoc/>
        public Task<Model.BaseResponse> SendNoticeToStoreAsync(Model.Partner.ManagerNoticeToStoreReq req, long? partnerId)
        {
            // Posts req to /push-notice/{partnerId}. The id comes after the body in the argument
            // list, and a null id leaves the path /push-notice/.
            return this.RestClient.Request($"/api/manager/v1/push-notice/{partnerId}")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.BaseResponse> SendNoticeToAgentAsync(Model.Partner.ManagerNoticeToAgentReq req, long partnerId)
        {
            // Agent notices use a different route, /partners/{partnerId}/agent-notices, and take a
            // non-nullable id, so this path always contains a number.
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}/agent-notices")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.OrderFilteringRes> FindOrderFilteringPolicyAsync(long? partnerId)
        {
            // This GET path ends with a slash that the update path below lacks. The two strings
            // are not identical, so merging them into one constant would change one of the URLs.
            return this.RestClient.Request($"/api/manager/v1/order-filtering/{partnerId}/")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.OrderFilteringRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.OrderFilteringRes> UpdateOrderFilteringPolicyAsync(Model.Partner.OrderFilteringReq req, long? partnerId)
        {
            // Posts the filtering policy and receives the same OrderFilteringRes type that the GET
            // above returns.
            return this.RestClient.Request($"/api/manager/v1/order-filtering/{partnerId}")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.OrderFilteringRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.FindMultiPartnerMonitoringRes> GetMultiPartnersAsync(bool isAddableMyPartnerInFirst)
        {
            // The bool can never be null, so the Remove handling never fires and
            // isAddableMyPartnerInFirst is always present in the query.
            return this.RestClient.Request("/api/manager/v1/multi-partner-monitoring")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("isAddableMyPartnerInFirst", isAddableMyPartnerInFirst, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.FindMultiPartnerMonitoringRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.CheckMultiPartnerActivatedRes> CheckMultiPartnerActivatedAsync(long partnerId)
        {
            // partnerId is a plain long, so it is always sent, including a value of 0.
            return this.RestClient.Request("/api/manager/v1/multi-partner-monitoring/is-activated")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("partnerId", partnerId, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.CheckMultiPartnerActivatedRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetPaymentDepositRes> GetPaymentDepositAsync(long partnerId)
        {
            // Deposits are read per owner: the payment and performance deposits sit under
            // /partners/{partnerId}, and an agent's performance deposit sits under
            // /agents/{agentId}. Each uses its own response type.
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}/payment-deposit")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetPaymentDepositRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.ManagerPartnerPerformanceDepositRes> GetPartnerPerformanceDepositAsync(long partnerId)
        {
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}/performance-deposit")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerPartnerPerformanceDepositRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.ManagerGetPerformanceDepositRes> GetAgentPerformanceDepositAsync(long agentId)
        {
            return this.RestClient.Request($"/api/manager/v1/agents/{agentId}/performance-deposit")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.ManagerGetPerformanceDepositRes>();
        }
        /// <inheritdoc/>
        public Task<Model.BaseResponse> GetCheckAddibleExtraChargeAsync(long partnerId, long orderId)
        {
            // Both ids are path segments, partner first and then order; the reply deserializes
            // only into the generic BaseResponse.
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}/force-assign-extra-charge/{orderId}/check-addible")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.BaseResponse>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindPreemptAssignmentPolicyRes> GetPreemptAssignmentPolicyAsync(long partnerId)
        {
            // The policy and the current setting are separate GETs whose paths differ only by the
            // /policy suffix. Both send partnerId as a query parameter that is always present
            // because it is non-nullable.
            return this.RestClient.Request($"/api/manager/v1/settings/preempt-assignment/policy")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("partnerId", partnerId, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.ManagerFindPreemptAssignmentPolicyRes>();
        }
        /// <inheritdoc/>
        public Task<Model.Partner.ManagerFindPreemptAssignmentRes> GetPreemptAssignmentAsync(long partnerId)
        {
            return this.RestClient.Request($"/api/manager/v1/settings/preempt-assignment")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("partnerId", partnerId, NullValueHandling.Remove)
                .GetJsonAsync<Model.Partner.ManagerFindPreemptAssignmentRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.ManagerSavePreemptAssignmentRes> UpdatePreemptAssignmentAsync(Model.Partner.ManagerEnablePreemptAssignmentReq req)
        {
            // Writes the setting with a PUT to the path that GetPreemptAssignmentAsync reads.
            // Unlike the two reads, this call adds no partnerId query parameter.
            return this.RestClient.Request($"/api/manager/v1/settings/preempt-assignment")
                .WithOAuthBearerToken(this.GetToken())
                .PutJsonAsync(req)
                .ReceiveJson<Model.Partner.ManagerSavePreemptAssignmentRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.AgentPurchasePermissionEditPolicyRes> GetAgentPurchasePermissionEditPolicyAsync(long partnerId)
        {
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}/agent-purchase-permission-edit-policy")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.AgentPurchasePermissionEditPolicyRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.CargoOwnersRes> GetCargoOwnersAsync(long partnerId)
        {
            // Here partnerId follows cargo-owners rather than directly following /partners.
            // FindCargoOwnersHistoriesAsync uses the literal histories segment at the same depth
            // but with POST.
            return this.RestClient.Request($"/api/manager/v1/partners/cargo-owners/{partnerId}")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.CargoOwnersRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.CargoOwnersHistoriesRes> FindCargoOwnersHistoriesAsync(Model.Partner.CargoOwnersHistoriesReq req)
        {
            return this.RestClient.Request($"/api/manager/v1/partners/cargo-owners/histories")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<Model.Partner.CargoOwnersHistoriesRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Overload.FindOverloadRequestListRes> FindOverloadRequestListAsync(Model.Overload.FindOverloadRequestListReq req)
        {
            // Flattens req into the query string. Both dates are converted with ToUniversalTime
            // before being sent, so the server receives UTC values whatever the client's time
            // zone. Statuses is comma-joined into one value, and string.Join throws
            // ArgumentNullException at the call if it is null. StoreName and AgentName are passed
            // as they are, and Page and Size use Remove handling.
            return this.RestClient.Request("/api/manager/v1/overload-requests")
                .WithOAuthBearerToken(this.GetToken())
                .SetQueryParam("startDate", req.StartDate.ToUniversalTime(), NullValueHandling.Remove) 
                .SetQueryParam("endDate", req.EndDate.ToUniversalTime(), NullValueHandling.Remove)
                .SetQueryParam("statuses", string.Join(",", req.Statuses))
                .SetQueryParam("storeName", req.StoreName)
                .SetQueryParam("agentName", req.AgentName)
                .SetQueryParam("page", req.Page, NullValueHandling.Remove)
                .SetQueryParam("size", req.Size, NullValueHandling.Remove)
                .GetJsonAsync<Model.Overload.FindOverloadRequestListRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Overload.GetOverloadRequestRes> GetOverloadRequestAsync(long requestId)
        {
            return this.RestClient.Request($"/api/manager/v1/overload-requests/{requestId}")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Overload.GetOverloadRequestRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Overload.GetOverloadRequestAwaitingCountRes> GetOverloadRequestAwaitingCountAsync()
        {
            return this.RestClient.Request("/api/manager/v1/overload-requests/awaiting-count")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Overload.GetOverloadRequestAwaitingCountRes>();
        }

        /// <inheritdoc/>
        public Task<Model.BaseResponse> ApproveOverloadRequestAsync(long requestId)
        {
            // Approval carries no body; the id in the path is the whole input, matching the
            // bodiless POST used by MarkAnnouncementReadAsync.
            return this.RestClient.Request($"/api/manager/v1/overload-requests/{requestId}/approve")
                .WithOAuthBearerToken(this.GetToken())
                .PostAsync(null)
                .ReceiveJson<Model.BaseResponse>();
        }

        /// <inheritdoc/>
        public Task<Model.BaseResponse> RejectOverloadRequestAsync(long requestId, string decisionReason)
        {
            // The anonymous object takes its property name from the parameter, so the body is
            // {"decisionReason": ...}. Renaming the parameter would rename the JSON field the
            // server receives.
            return this.RestClient.Request($"/api/manager/v1/overload-requests/{requestId}/reject")
                .WithOAuthBearerToken(this.GetToken())
                .PostJsonAsync(new { decisionReason } )
                .ReceiveJson<Model.BaseResponse>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.FindPartnerAgentGiveUpPolicyRes> GetAgentGiveUpPolicyAsync(object partnerId)
        {
            // partnerId is typed object and is formatted into the path by interpolation, so any
            // value type is accepted; null gives /partners//agent-give-up-policy.
            return this.RestClient.Request($"/api/manager/v1/partners/{partnerId}/agent-give-up-policy")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.FindPartnerAgentGiveUpPolicyRes>();
        }

        /// <inheritdoc/>
        public Task<Model.Partner.MetaDataRes> GetMetaDataAsync()
        {
            // Takes no parameters and reads /metadata with only the bearer token attached.
            return this.RestClient.Request("/api/manager/v1/metadata")
                .WithOAuthBearerToken(this.GetToken())
                .GetJsonAsync<Model.Partner.MetaDataRes>();
        }
    }
}
