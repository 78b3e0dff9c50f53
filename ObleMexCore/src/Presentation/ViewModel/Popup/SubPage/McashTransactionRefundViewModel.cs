/*
 * Drives a form that withdraws Mcash to the current partner's bank account. LoadAsync fetches the
 * withdrawal fee once. Every change to Amount recomputes Debit as the amount plus the fee, and
 * every real change to Debit broadcasts a command-refresh message so that CanTransact can be read
 * again. TransactAsync checks the typed amount and calls the payment service. It reports failures
 * through the API error service and success through an analytics message.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;

namespace ObleMex.Core.Presentation.ViewModel.Popup.SubPage
{
    public class McashTransactionRefundViewModel : ViewModelBase, IMcashTransaction, IMcashWithdrawable
    {
        private readonly IPaymentService _paymentService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        private double? _transferFee;
        private string? _amount;
        private double? _debit;

        private ICommand? _inputFullAmountCommand;

        public string Title => Properties.Resources.to_my_account;
        public bool CanTransact => Debit.HasValue;
        /// <summary>
        /// Set from outside the class; only InputFullAmount reads it, as the total from which the
        /// fee is subtracted.
        /// </summary>
        public double WithdrawableAmount { get; set; }
        public double? TransferFee { get => _transferFee; set => SetProperty(ref _transferFee, value); }
        public BankAccount? BankAccount { get; }

        public string? Amount
        {
            get => _amount;
            set
            {
                // SetProperty returns false for an equal value, so Debit is recomputed only when
                // the text actually changes.
                if (SetProperty(ref _amount, value))
                    UpdateDebit(value);
            }
        }

        public double? Debit
        {
            get => _debit;
            set
            {
                // The refresh message goes out only on a real change, and only under the
                // IMcashTransaction token, so only recipients registered with that token receive
                // it.
                if (SetProperty(ref _debit, value))
                    WeakReferenceMessenger.Default.Send(CommandsRefreshMessage.Instance, nameof(IMcashTransaction));
            }
        }

        public ICommand InputFullAmountCommand => _inputFullAmountCommand ??= new RelayCommand(InputFullAmount);

        public McashTransactionRefundViewModel(
            IPaymentService paymentService,
            IUserSettingsService userSettingsService,
            IAlertService alertService,
            IApiErrorService apiErrorService)
        {
            _paymentService = paymentService;
            _userSettingsService = userSettingsService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;

            // User is assumed non-null here. A missing partner, or a partner without an account,
            // leaves BankAccount null.
            BankAccount = _userSettingsService.User!.CurrentPartner?.BankAccount;
        }

        public McashTransactionRefundViewModel()
        {
            if (IsInDesignMode)
            {
                TransferFee = 1900;
                Amount = "12345";
                BankAccount = new BankAccount
                {
                    Bank = new Bank { Name = "카카오뱅크 " },
                    AccountHolder = "홍예시",
                    AccountNumber = "9000123400001111",
                };
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public async Task LoadAsync()
        {
            // The fee is fetched once per instance. A failed fetch leaves it null, so the next
            // LoadAsync tries again.
            if (TransferFee.HasValue == false)
                TransferFee = await GetMcashWithdrawalFeeAsync();
        }

        public async Task<(bool IsSuccess, ErrorCode? ErrorCode)> TransactAsync(string? password)
        {
            // Empty, non-numeric, zero and negative amounts are rejected with a notice before any
            // service call, and no error code is returned.
            if (double.TryParse(Amount, out var amount) == false || amount <= 0)
            {
                _alertService.ShowMessage(Properties.Resources.msg_amount_is_zero, Properties.Resources.notice, MessageBoxImage.None, MessageBoxButton.OK, false);
                return (false, default);
            }

            // Only the parsed amount is sent; the fee is not added to it here.
            var response = await _paymentService.WithdrawMcashAsync(amount, password!);

            if (response.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.MCash_Refund));

                return (true, default);
            }

            _apiErrorService.ShowMessage(response.Error);

            // The error is shown first, and its code is also handed back to the caller.
            return (false, response.Error.ErrorCode);
        }

        private void UpdateDebit(string? amount)
        {
            // Example: a TransferFee of 1900 and the text "12345" give a Debit of 14245.
            // Unparsable text or a still-null fee gives null, which turns CanTransact off.
            Debit = double.TryParse(amount, out var dAmount) ? TransferFee + dAmount : default;
        }

        private void InputFullAmount()
        {
            var fullAmount = WithdrawableAmount;
            var transferFee = TransferFee;
            // With a WithdrawableAmount of 20000 and a fee of 1900, Amount becomes "18100". If the
            // fee is null, the difference is a null double? whose ToString is empty, so Amount is
            // cleared and Debit becomes null.
            Amount = (fullAmount - transferFee).ToString();
        }

        private async Task<double?> GetMcashWithdrawalFeeAsync()
        {
            var response = await _paymentService.GetMcashWithdrawalFeeAsync();

            if (response.IsSuccess)
            {
                return response.Data;
            }

            _apiErrorService.ShowMessage(response.Error);

            // Returns null after the error is shown, and LoadAsync keeps that null as an unknown
            // fee.
            return default;
        }
    }
}
