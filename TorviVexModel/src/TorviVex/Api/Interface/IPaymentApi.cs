using System.Threading.Tasks;
using TorviVex.Model;
using TorviVex.Model.Partner;
using TorviVex.Model.Payment;

namespace TorviVex.Api.Interface
{
    /// <summary>
    /// Settlement scheduler and cash movement calls. AcceptAdjustmentSchedulerAsync carries accept,
    /// reject and re-accept in one boolean, so the server tells a re-accept apart from a first
    /// accept by the scheduler's current state. Stop, Resume and Delete each take only the
    /// scheduler id. In FindTargetAgentsAsync every search field is passed separately and
    /// multiPartnerId may be null. TransferMcashAsync and WithdrawMcashAsync move money and return
    /// only the base response, so read Success and the error before treating a call as done.
    /// </summary>
    public interface IPaymentApi
    {
        /// <summary>
        ///     정산 스케줄러 차수 예상 정보 조회
        /// </summary>
        Task<ManagerCheckNewAdjustmentSchedulerRes> CheckNewAdjustmentSchedulerAsync();

        /// <summary>
        ///     정산 스케줄러 목록 조회
        /// </summary>
        Task<ManagerMcashAdjustmentSchedulerSearchRes> FindAdjustmentSchedulersAsync(
            ManagerMcashAdjustmentSchedulerSearchReq req);

        /// <summary>
        ///     정산 스케줄러 생성
        /// </summary>
        Task<ManagerMcashAdjustmentSchedulerCreateRes> CreateAdjustmentSchedulerAsync(
            ManagerMcashAdjustmentSchedulerCreateReq req);

        /// <summary>
        ///     정산 스케줄러 비활성화
        /// </summary>
        Task<BaseResponse> StopAdjustmentSchedulerAsync(long schedulerId);

        /// <summary>
        ///     정산 스케줄러 활성화
        /// </summary>
        Task<BaseResponse> ResumeAdjustmentSchedulerAsync(long schedulerId);
        
        /// <summary>
        ///     정산 스케줄러 삭제
        /// </summary>
        Task<BaseResponse> DeleteAdjustmentSchedulerAsync(long schedulerId);

        /// <summary>
        ///     정산 스케줄러 수락/거절/재수락
        /// </summary>
        Task<BaseResponse> AcceptAdjustmentSchedulerAsync(long schedulerId,
            bool acceptance);

        /// <summary>
        ///     스케줄 생성 대상 라이더 목록 조회
        /// </summary>
        Task<McashAdjustmentSchedulerTargetAgentsRes> FindTargetAgentsAsync(long? multiPartnerId,
            string username,
            string agentName,
            string agentNumber,
            string agentPhone);

        /// <summary>
        ///     정산 가능 건 조회
        /// </summary>
        Task<ManagerFindMcashEntriesRes> FindMcashEntriesAsync(ManagerFindMcashEntriesReq req);

        /// <summary>
        ///     맥캐시 출금수수료 값 조회
        /// </summary>
        Task<ManagerGetMcashWithdrawalFeeRes> GetMcashWithdrawalFeeAsync();

        /// <summary>
        ///     맥캐시 이체
        /// </summary>
        Task<BaseResponse> TransferMcashAsync(ManagerTransferMcashReq req);

        /// <summary>
        ///     맥캐시 출금
        /// </summary>
        Task<BaseResponse> WithdrawMcashAsync(ManagerWithdrawMcashReq req);
    }
}
