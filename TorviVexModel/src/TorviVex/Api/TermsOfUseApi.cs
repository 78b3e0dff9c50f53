/*
 * Handles the manager's terms-of-use agreements. Signed agreements are posted to the agreements
 * endpoint. Two GETs read the agreements to inform the user about and those tied to login. Each
 * request gets a bearer token from GetToken when it is built and reads a JSON reply.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http;
using TorviVex.Api.Interface;
using TorviVex.Client;
using TorviVex.Model;
using TorviVex.Model.TermsOfUse;

namespace TorviVex.Api
{
    public class TermsOfUseApi : ApiBase, ITermsOfUseApi
    {
        public TermsOfUseApi(IApiConfig apiConfig) : base(new LastMileClient(apiConfig.ServerUrl), apiConfig.GetAccessToken)
        {
        }

        /// <summary>
        /// The signing payload is posted as JSON, and only a BaseResponse comes back.
        /// </summary>
        public Task<BaseResponse> PostSignAgreementsAsync(SignAgreementsReq signAgreementsReq)
        {
            return RestClient.Request("/api/manager/v1/agreements").WithOAuthBearerToken(GetToken()).PostJsonAsync(signAgreementsReq).ReceiveJson<BaseResponse>();
        }

        public Task<InformedAgreementRes> GetInformedAgreementsAsync()
        {
            return RestClient.Request("/api/manager/v1/agreements/inform").WithOAuthBearerToken(GetToken()).GetJsonAsync<InformedAgreementRes>();
        }

        public Task<LoginAgreementRes> GetLoginAgreementsAsync()
        {
            return RestClient.Request("/api/manager/v1/agreements/login").WithOAuthBearerToken(GetToken()).GetJsonAsync<LoginAgreementRes>();
        }
    }
}
