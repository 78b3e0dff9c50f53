using System.Threading.Tasks;
using TorviVex.Model;
using TorviVex.Model.TermsOfUse;

namespace TorviVex.Api.Interface
{
    /// <summary>
    /// Terms-of-use consent. The informed and login agreement queries take no arguments, so they
    /// always apply to the current session's user.
    /// </summary>
    public interface ITermsOfUseApi
    {
        /// <summary>
        ///     약관 동의 등록
        /// </summary>
        Task<BaseResponse> PostSignAgreementsAsync(SignAgreementsReq signAgreementsReq);

        /// <summary>
        ///     안내 약관 동의 조회
        /// </summary>
        Task<InformedAgreementRes> GetInformedAgreementsAsync();

        /// <summary>
        ///     로그인 약관 동의 조회
        /// </summary>
        Task<LoginAgreementRes> GetLoginAgreementsAsync();
    }
}
