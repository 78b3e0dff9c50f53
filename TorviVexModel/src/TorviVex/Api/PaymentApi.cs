/*
 * Wraps the manager payment endpoints for adjustment schedulers and mcash movements. Every method
 * builds a request from the shared RestClient and attaches a bearer token fetched through GetToken
 * when that request is built. It then sends the request and deserializes the JSON reply into the
 * stated response type. Lookups pass filters as query parameters and drop null values. Creates,
 * searches over entries and money operations send the request object as a JSON body. Stop, resume
 * and accept calls are PUTs whose only input is in the path and query.
 */
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using TorviVex.Api.Interface;
using TorviVex.Client;
using TorviVex.Model;
using TorviVex.Model.Payment;

namespace TorviVex.Api
{
    public class PaymentApi : ApiBase, IPaymentApi
    {
        /// <summary>
        /// The config's GetAccessToken method is passed as a delegate rather than a token value, so
        /// the base holds a way to ask for the token instead of a fixed string.
        /// </summary>
        public PaymentApi(IApiConfig apiConfig) : base(new LastMileClient(apiConfig.ServerUrl), apiConfig.GetAccessToken)
        {
        }

        #region adjustment schedulers

        public Task<ManagerCheckNewAdjustmentSchedulerRes> CheckNewAdjustmentSchedulerAsync()
        {
            return RestClient.Request("/api/manager/v1/payments/adjustment-schedulers/new")
                .WithOAuthBearerToken(GetToken())
                .GetJsonAsync<ManagerCheckNewAdjustmentSchedulerRes>();
        }

        /// <summary>
        /// Anonymous-object property names become the query keys exactly as written, so these keys
        /// are PascalCase, such as ApplicantUserId.
        /// </summary>
        public Task<ManagerMcashAdjustmentSchedulerSearchRes> FindAdjustmentSchedulersAsync(ManagerMcashAdjustmentSchedulerSearchReq req)
        {
            return RestClient.Request("/api/manager/v1/payments/adjustment-schedulers")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParams(new
                {
                    req.ApplicantUserId,
                    req.ApplicantType,
                    req.IsApplicantSender,
                    req.IsApplicantReceiver,
                    Statuses = string.Join(",", req.Statuses),
                    MainCategories = string.Join(",", req.MainCategories),
                    StartedAt = req.StartedAt?.ToUniversalTime(),
                    EndedAt = req.EndedAt?.ToUniversalTime(),
                    req.SchedulerName,
                    req.CreatedByName,
                    req.SenderName,
                    req.ReceiverName
                }, NullValueHandling.Ignore)
                .GetJsonAsync<ManagerMcashAdjustmentSchedulerSearchRes>();
        }

        public Task<ManagerMcashAdjustmentSchedulerCreateRes> CreateAdjustmentSchedulerAsync(ManagerMcashAdjustmentSchedulerCreateReq req)
        {
            return RestClient.Request("/api/manager/v1/payments/adjustment-schedulers")
                .WithOAuthBearerToken(GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<ManagerMcashAdjustmentSchedulerCreateRes>();
        }

        public Task<BaseResponse> StopAdjustmentSchedulerAsync(long schedulerId)
        {
            // The scheduler id is carried only in the path, and the PUT has no body.
            return RestClient.Request($"/api/manager/v1/payments/adjustment-schedulers/{schedulerId}/stop")
                .WithOAuthBearerToken(GetToken())
                .PutAsync(null)
                .ReceiveJson<BaseResponse>();
        }

        public Task<BaseResponse> ResumeAdjustmentSchedulerAsync(long schedulerId)
        {
            return RestClient.Request($"/api/manager/v1/payments/adjustment-schedulers/{schedulerId}/resume")
                .WithOAuthBearerToken(GetToken())
                .PutAsync(null)
                .ReceiveJson<BaseResponse>();
        }

        public Task<BaseResponse> DeleteAdjustmentSchedulerAsync(long schedulerId)
        {
            return RestClient.Request($"/api/manager/v1/payments/adjustment-schedulers/{schedulerId}")
                .WithOAuthBearerToken(GetToken())
                .DeleteAsync()
                .ReceiveJson<BaseResponse>();
        }

        /// <summary>
        /// The acceptance flag is a non-nullable bool, so NullValueHandling.Ignore never drops it.
        /// Both true and false always reach the query string.
        /// </summary>
        public Task<BaseResponse> AcceptAdjustmentSchedulerAsync(long schedulerId, bool acceptance)
        {
            return RestClient.Request($"/api/manager/v1/payments/adjustment-schedulers/{schedulerId}/accept-decline")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParam("acceptance", acceptance, NullValueHandling.Ignore)
                .PutAsync(null)
                .ReceiveJson<BaseResponse>();
        }

        /// <summary>
        /// Every filter that is null is left out of the query. For example, calling it with only
        /// username set sends just that one parameter.
        /// </summary>
        public Task<McashAdjustmentSchedulerTargetAgentsRes> FindTargetAgentsAsync(long? multiPartnerId, string username, string agentName,
            string agentNumber, string agentPhone)
        {
            return RestClient.Request("/api/manager/v1/payments/adjustment-schedulers/target-agents")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParams(new
                {
                    username,
                    agentName,
                    agentNumber,
                    agentPhone,
                    multiPartnerId
                }, NullValueHandling.Ignore)
                .GetJsonAsync<McashAdjustmentSchedulerTargetAgentsRes>();
        }

        #endregion
        
        public Task<ManagerFindMcashEntriesRes> FindMcashEntriesAsync(ManagerFindMcashEntriesReq req)
        {
            // The search criteria go in a POST body instead of the query string.
            return RestClient.Request($"/api/manager/v1/payments/find-mcash-entries")
                .WithOAuthBearerToken(GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<ManagerFindMcashEntriesRes>();
        }

        public Task<ManagerGetMcashWithdrawalFeeRes> GetMcashWithdrawalFeeAsync()
        {
            return RestClient.Request("/api/manager/v1/payments/mcash-withdrawal-fee")
                .WithOAuthBearerToken(GetToken())
                .GetJsonAsync<ManagerGetMcashWithdrawalFeeRes>();
        }

        /// <summary>
        /// Both transfer and withdrawal post the whole request object as JSON and report only a
        /// BaseResponse, with no typed result.
        /// </summary>
        public Task<BaseResponse> TransferMcashAsync(ManagerTransferMcashReq req)
        {
            return RestClient.Request($"/api/manager/v1/payments/transfer-mcash")
                .WithOAuthBearerToken(GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<BaseResponse>();
        }

        public Task<BaseResponse> WithdrawMcashAsync(ManagerWithdrawMcashReq req)
        {
            return RestClient.Request($"/api/manager/v1/payments/withdraw-mcash")
                .WithOAuthBearerToken(GetToken())
                .PostJsonAsync(req)
                .ReceiveJson<BaseResponse>();
        }
    }
}
