/*
 * Thin service over ITermsOfUseApi: each method calls one endpoint and turns the raw reply into an
 * IApiResponse through ApiHelper.CreateApiResponse. For the two read calls it passes the agreement
 * list separately as the data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorviVex.Api.Interface;
using TorviVex.Model.TermsOfUse;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model.TermsOfUse;

namespace ObleMex.Core.Application.Service
{
    public class TermsOfUseService : ITermsOfUseService
    {
        private readonly ITermsOfUseApi _termsOfUseApi;

        public TermsOfUseService(ITermsOfUseApi termsOfUseApi)
        {
            _termsOfUseApi = termsOfUseApi;
        }

        /// <summary>
        /// 로그인 시 확인해야 하는 라이더솔루션 이용약관 목록을 반환합니다.
        /// </summary>
        [Auth]
        public async Task<IApiResponse<IEnumerable<Agreement>>> GetLoginAgreementsAsync()
        {
            var response = await _termsOfUseApi.GetLoginAgreementsAsync();

            // The null-conditional keeps a null reply from throwing here; ApiHelper then receives
            // null for both the reply and the data.
            return ApiHelper.CreateApiResponse<Agreement>(response, response?.Agreements);
        }

        /// <summary>
        /// 단순 고지 이용약관 목록을 반환합니다.
        /// </summary>
        [Auth]
        public async Task<IApiResponse<IEnumerable<InformedAgreement>>> GetInformedAgreementsAsync()
        {
            var response = await _termsOfUseApi.GetInformedAgreementsAsync();

            return ApiHelper.CreateApiResponse<InformedAgreement>(response, response?.Agreements);
        }

        /// <summary>
        /// 이용약관 동의/재동의를 호출합니다.
        /// </summary>
        [Auth]
        public async Task<IApiResponse> SignAgreementsAsync(string certId, IEnumerable<SignAgreement> signAgreements)
        {
            // Select is deferred, so each SignAgreement is mapped to AgreementIdWithVersionDto
            // only when VersionsToSign is enumerated during the API call. A null signAgreements
            // throws ArgumentNullException here, before any request is made.
            var req = new SignAgreementsReq
            {
                VersionsToSign = signAgreements.Select(e => Mapper.Map<AgreementIdWithVersionDto>(e)),
                CertId = certId
            };
            var response = await _termsOfUseApi.PostSignAgreementsAsync(req);

            // The non-generic overload is used, so callers get an IApiResponse without a data
            // payload.
            return ApiHelper.CreateApiResponse(response);
        }
    }
}
