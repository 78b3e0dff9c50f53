/*
 * Declares Mcash money operations, each returning a Task of IApiResponse: withdrawing,
 * transferring to an agent, listing entries, reading the withdrawal fee and managing adjustment
 * schedulers. Scheduler changes address a scheduler by a required long id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service.Interface
{
    public interface IPaymentService
    {
        Task<IApiResponse> WithdrawMcashAsync(double amount, string password);

        /// <summary>
        /// Takes the same double amount and password as WithdrawMcashAsync plus a nullable target
        /// agent id.
        /// </summary>
        Task<IApiResponse> TransferMcashAsync(double amount, string password, long? toAgentId);

        Task<IApiResponse<McashEntries>> FindMcashEntriesAsync(McashEntriesFilter filter);

        Task<IApiResponse<double?>> GetMcashWithdrawalFeeAsync();

        Task<IApiResponse<McashAdjustmentSchedulers>> FindAdjustmentSchedulersAsync(McashAdjustmentSchedulersFilter filter);

        Task<IApiResponse<bool?>> CheckNewAdjustmentSchedulersAsync();
        Task<IApiResponse<McashAdjustmentSchedulers>> CreateAdjustmentSchedulerAsync(McashAdjustmentNewScheduler scheduler);
        Task<IApiResponse> StopAdjustmentSchedulerAsync(long schedulerId);
        Task<IApiResponse> ResumeAdjustmentSchedulerAsync(long schedulerId);
        Task<IApiResponse> DeleteAdjustmentSchedulerAsync(long schedulerId);
        /// <summary>
        /// Takes a scheduler id plus a bool acceptance flag, so one call covers both answers.
        /// </summary>
        Task<IApiResponse> AcceptAdjustmentSchedulerAsync(long schedulerId, bool acceptance);
        Task<IApiResponse<IEnumerable<McashAdjustmentTargetAgent>>> FindTargetAgentsAsync(long? multiPartnerId, string username, string agentName, string agentNumber, string agentPhone);
    }
}
