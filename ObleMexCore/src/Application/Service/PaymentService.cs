/*
 * Wraps an injected payment API client for cash withdrawals, transfers, entry searches, withdrawal
 * fees and adjustment schedulers. Each method builds a request, awaits the matching `_paymentApi`
 * call and turns the raw result into an `IApiResponse` through `ApiHelper`. Requests are built in
 * one of three ways: by hand, from an application model through `Mapping.Mapper`, or as bare
 * arguments. The only state is the client, so calls are independent and need no order.
 * `FindAdjustmentSchedulersAsync` is the one method that branches locally: it can answer empty
 * without reaching the API.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using TorviVex.Api.Interface;

namespace ObleMex.Core.Application.Service
{
    public class PaymentService : IPaymentService
    {
        /// <summary>
        /// Set once in the constructor and used by every method; the service holds no other state.
        /// </summary>
        private readonly IPaymentApi _paymentApi;

        public PaymentService(IPaymentApi paymentApi)
        {
            this._paymentApi = paymentApi;
        }

        [Auth]
        public async Task<IApiResponse> WithdrawMcashAsync(double amount, string password)
        {
            // The plain `double` amount is wrapped in a `MoneyDto`, and the password is forwarded
            // unchanged.
            var res = await this._paymentApi.WithdrawMcashAsync(
                new TorviVex.Model.Payment.ManagerWithdrawMcashReq
                {
                    Amount = new TorviVex.Model.MoneyDto { Amount = amount },
                    Password = password
                });

            return ApiHelper.CreateApiResponse(res);
        }



        [Auth]
        public async Task<IApiResponse> TransferMcashAsync(
            double amount,
            string password,
            long? toAgentId
        )
        {
            // `toAgentId` is passed through as given, including null.
            var res = await this._paymentApi.TransferMcashAsync(
                new TorviVex.Model.Payment.ManagerTransferMcashReq
                {
                    Amount = new TorviVex.Model.MoneyDto { Amount = amount },
                    Password = password,
                    ToAgentId = toAgentId
                });

            return ApiHelper.CreateApiResponse(res);
        }



        [Auth]
        public async Task<IApiResponse<McashEntries>>
            FindMcashEntriesAsync(McashEntriesFilter filter)
        {
            // The application filter is converted to the API request type by `Mapping.Mapper`
            // instead of being built field by field.
            var res = await this._paymentApi.FindMcashEntriesAsync(
                Mapping.Mapper.Map<TorviVex.Model.Payment.ManagerFindMcashEntriesReq>(
                    filter
                )
            );

            // The same result is passed as both the outcome and the data argument to `ApiHelper`.
            return ApiHelper.CreateApiResponse<McashEntries>(res, res);
        }



        [Auth]
        public async Task<IApiResponse<double?>> GetMcashWithdrawalFeeAsync()
        {
            var res = await this._paymentApi.GetMcashWithdrawalFeeAsync();

            // The null-conditional chain yields null data instead of throwing when the result or
            // its fee is missing, and unwraps the fee's `Amount` to `double?`.
            return ApiHelper.CreateApiResponse<double?>(
                res,
                res?.McashWithdrawalFee?.Amount
            );
        }



        // 정산 스케줄러 조회
        [Auth]
        public async Task<IApiResponse<McashAdjustmentSchedulers>>
            FindAdjustmentSchedulersAsync(McashAdjustmentSchedulersFilter filter)
        {
            // A null or empty list is treated like an empty one because `Any() != true` catches
            // both. For example, `Statuses = []` gives `false != true`, so the API is never
            // called. The applicant test fires only when both flags are exactly false. With
            // `IsApplicantSender` null and `IsApplicantReceiver` false, `null == false` is false,
            // so the request goes ahead.
            if (
                (filter.Statuses?.Any() != true) ||
                (filter.MainCategories?.Any() != true) ||
                (
                    (filter.IsApplicantSender == false) &&
                    (filter.IsApplicantReceiver == false)
                )
            )
            {
                // Returns an empty response rather than querying with filters that the checks
                // above reject.
                return ApiHelper.CreateEmptyResponse<McashAdjustmentSchedulers>();
            }


            var res = await this._paymentApi.FindAdjustmentSchedulersAsync(
                Mapping.Mapper.Map<TorviVex.Model.Payment.ManagerMcashAdjustmentSchedulerSearchReq>(filter)
            );

            return ApiHelper.CreateApiResponse<McashAdjustmentSchedulers>(res, res);
        }



        [Auth]
        public async Task<IApiResponse<bool?>> CheckNewAdjustmentSchedulersAsync()
        {
            var res = await this._paymentApi.CheckNewAdjustmentSchedulerAsync();

            // `ExistNewScheduler` becomes null data when the result itself is null.
            return ApiHelper.CreateApiResponse<bool?>(res, res?.ExistNewScheduler);
        }



        [Auth]
        public async Task<IApiResponse<McashAdjustmentSchedulers>>
            CreateAdjustmentSchedulerAsync(McashAdjustmentNewScheduler scheduler)
        {
            var res = await this._paymentApi.CreateAdjustmentSchedulerAsync(
                Mapping.Mapper.Map<TorviVex.Model.Payment.ManagerMcashAdjustmentSchedulerCreateReq>(scheduler)
            );

            return ApiHelper.CreateApiResponse<McashAdjustmentSchedulers>(res, res);
        }



        [Auth]
        public async Task<IApiResponse> StopAdjustmentSchedulerAsync(long schedulerId)
        {
            // Stop, resume and delete send only the scheduler id and return a response without a
            // data payload.
            var res = await this._paymentApi.StopAdjustmentSchedulerAsync(schedulerId);

            return ApiHelper.CreateApiResponse(res);
        }



        [Auth]
        public async Task<IApiResponse> ResumeAdjustmentSchedulerAsync(long schedulerId)
        {
            var res = await this._paymentApi.ResumeAdjustmentSchedulerAsync(schedulerId);

            return ApiHelper.CreateApiResponse(res);
        }



        [Auth]
        public async Task<IApiResponse> DeleteAdjustmentSchedulerAsync(long schedulerId)
        {
            var res = await this._paymentApi.DeleteAdjustmentSchedulerAsync(schedulerId);

            return ApiHelper.CreateApiResponse(res);
        }



        [Auth]
        public async Task<IApiResponse> AcceptAdjustmentSchedulerAsync(
            long schedulerId,
            bool acceptance
        )
        {
            // The `acceptance` flag is forwarded to the API unchanged next to the id.
            var res = await this._paymentApi.AcceptAdjustmentSchedulerAsync(
                schedulerId,
                acceptance
            );

            return ApiHelper.CreateApiResponse(res);
        }



        [Auth]
        public async Task<IApiResponse<IEnumerable<McashAdjustmentTargetAgent>>>
            FindTargetAgentsAsync(
                long? multiPartnerId,
                string username,
                string agentName,
                string agentNumber,
                string agentPhone
            )
        {
            var res = await this._paymentApi.FindTargetAgentsAsync(
                multiPartnerId,
                username,
                agentName,
                agentNumber,
                agentPhone
            );

            // Only the `Agents` collection becomes the data, and a null result gives null data
            // rather than an exception.
            return ApiHelper.CreateApiResponse<McashAdjustmentTargetAgent>(res, res?.Agents);
        }
    }
}
