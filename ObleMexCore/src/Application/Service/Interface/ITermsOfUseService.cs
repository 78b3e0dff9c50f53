/*
 * Declares terms-of-use calls: fetching login agreements and informed agreements, and signing a
 * set of agreements under a certificate id. The signing call returns only a plain IApiResponse.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.TermsOfUse;

namespace ObleMex.Core.Application.Service.Interface
{
    public interface ITermsOfUseService
    {
        Task<IApiResponse<IEnumerable<Agreement>>> GetLoginAgreementsAsync();
        Task<IApiResponse<IEnumerable<InformedAgreement>>> GetInformedAgreementsAsync();
        Task<IApiResponse> SignAgreementsAsync(string certId, IEnumerable<SignAgreement> signAgreements);
    }
}
