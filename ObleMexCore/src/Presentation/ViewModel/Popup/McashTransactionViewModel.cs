/*
 * Backs a popup for moving Mcash out of an account. It shows the balance, deposits, pending and
 * withdrawable amounts, and the time the withdrawable amount was fetched. The user picks one of
 * two injected transaction view models, refund or transfer. Balance figures come from
 * SetParameters, from Mcash messages received after OnLoaded registers, or from a refetch after a
 * failed withdrawal. Selecting a transaction pushes the withdrawable amount into it when it is
 * IMcashWithdrawable and then awaits its LoadAsync. TransactCommand runs only when the selected
 * transaction can transact and a password is entered; a successful run closes the popup.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// MCashTransactionWindow(.xaml)의 창이 떴을 때의 ViewModel
    /// </summary>
    public class McashTransactionViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The selected entry of Transactions; the transact command's CanExecute reads it.
        /// </summary>
        private IMcashTransaction _selectedTransaction;
        /// <summary>
        /// True while a selected transaction loads or a transaction runs, and during the balance
        /// refetch after a failed withdrawal.
        /// </summary>
        private bool _isUpdating;

        // Mcash 표시 정보
        private double _mcashBalance;
        private double _accountDeposit;
        private double? _paymentDeposit;
        private double _pendingMcashAmount;
        private double _withdrawableMcashAmount;
        /// <summary>
        /// Backing field of WithdrawableMcashFetchTime.
        /// </summary>
        private DateTime _withdrawableMacshReferenceTime;
        private string _password;

        // Command
        private ICommand _navigateMcashHistoryCommand;
        private ICommand _transactCommand;

        public IMcashTransaction SelectedTransaction
        {
            get => _selectedTransaction;
            set
            {
                // Only a real change reloads: LoadTransaction runs on its own and is not awaited
                // here. The command check follows because CanExecute reads SelectedTransaction.
                if (SetProperty(ref _selectedTransaction, value))
                {
                    LoadTransaction();

                    this.NotifyCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Mcash 잔량을 갱신 중 여부
        /// </summary>
        public bool IsUpdating
        {
            get => _isUpdating;
            set => SetProperty(ref _isUpdating, value);
        }

        /// <summary>
        /// B캐시 잔액
        /// </summary>
        public double McashBalance
        {
            get => _mcashBalance;
            set => SetProperty(ref _mcashBalance, value);
        }

        /// <summary>
        /// 입금 보증 금액 잔액
        /// </summary>
        public double AccountDeposit
        {
            get => _accountDeposit;
            set => SetProperty(ref _accountDeposit, value);
        }

        /// <summary>
        /// 위약 보증 금액 잔액
        /// </summary>
        public double? PaymentDeposit
        {
            get => _paymentDeposit;
            set => SetProperty(ref _paymentDeposit, value);
        }

        /// <summary>
        /// 출금 대기중인 B캐시
        /// </summary>
        public double PendingMcashAmount
        {
            get => _pendingMcashAmount;
            set => SetProperty(ref _pendingMcashAmount, value);
        }

        /// <summary>
        /// 출금이 가능한 B캐시
        /// </summary>
        public double WithdrawableMcashAmount
        {
            get => _withdrawableMcashAmount;
            set
            {
                // A changed amount is forwarded to the selected transaction. For example, when
                // SetMcashAccount sets 12300 and the selection is IMcashWithdrawable, that
                // transaction's WithdrawableAmount becomes 12300; an unchanged value forwards
                // nothing.
                if (SetProperty(ref _withdrawableMcashAmount, value))
                {
                    SetWithdrawableMcashAmount(_withdrawableMcashAmount);
                }
            }
        }

        /// <summary>
        /// 출금이 가능한 B캐시의 조회 기준 시간
        /// </summary>
        public DateTime WithdrawableMcashFetchTime
        {
            get => _withdrawableMacshReferenceTime;
            set => SetProperty(ref _withdrawableMacshReferenceTime, value);
        }

        /// <summary>
        /// 출금 및 송금 처리를 위한 비밀번호
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                if (SetProperty(ref _password, value))
                {
                    // Password is an input to TransactCommand's CanExecute, so a whitespace-only
                    // value keeps the command disabled.
                    this.NotifyCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// B캐시 이력 조회로 이동 Command
        /// </summary>
        public ICommand NavigateMcashHistoryCommand => _navigateMcashHistoryCommand ??= new RelayCommand(NavigateMcashHistory);

        /// <summary>
        /// 출금 또는 송금 실행 Command
        /// </summary>
        public ICommand TransactCommand => _transactCommand ??= new AsyncRelayCommand(TransactAsync, () => SelectedTransaction?.CanTransact == true && !string.IsNullOrWhiteSpace(Password));

        /// <summary>
        /// 가능한 B캐시 거래 수단 목록
        /// </summary>
        public ObservableCollection<IMcashTransaction> Transactions { get; } = new ObservableCollection<IMcashTransaction>();

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="partnerService"></param>
        /// <param name="navigationService"></param>
        /// <param name="refundViewModel"></param>
        /// <param name="transferViewModel"></param>
        public McashTransactionViewModel(IPartnerService partnerService, INavigationService navigationService, ViewModel.Popup.SubPage.McashTransactionRefundViewModel refundViewModel, ViewModel.Popup.SubPage.McashTransactionTransferViewModel transferViewModel)
        {
            // Insertion order fixes the indexes: the refund view model is Transactions[0], which
            // OnLoaded selects first.
            _partnerService = partnerService;
            _navigationService = navigationService;

            Transactions.Add(refundViewModel);
            Transactions.Add(transferViewModel);
        }

        /// <summary>
        /// Designer-only constructor with sample figures. The amount is set while nothing is
        /// selected, so nothing is forwarded. The selection is written to the field, bypassing the
        /// setter, so LoadTransaction and LoadAsync never run in the designer.
        /// </summary>
        public McashTransactionViewModel()
        {
            if (!IsInDesignMode)
                throw new DesignTimeConstructorException();

            McashBalance = 100000;
            AccountDeposit = 50000;
            PendingMcashAmount = 9800;
            WithdrawableMcashAmount = 12300;
            Password = "1234";
            WithdrawableMcashFetchTime = DateTime.Now;

            Transactions.Add(new ViewModel.Popup.SubPage.McashTransactionRefundViewModel());
            Transactions.Add(new ViewModel.Popup.SubPage.McashTransactionTransferViewModel());

            _selectedTransaction = Transactions[0];
        }

        public override void SetParameters(params object[] parameters)
        {
            // A null array gives null > 0, which is false; a first value that is not an Mcash is
            // ignored.
            if (parameters?.Length > 0)
            {
                if (parameters[0] is Mcash mcash)
                {
                    SetMcashAccount(mcash);
                }
            }
        }

        protected override void OnLoaded()
        {
            // Selecting the first transaction triggers LoadTransaction through the setter; if it
            // is already selected, SetProperty reports no change and nothing reloads.
            SelectedTransaction = Transactions[0];

            // Message를 구독하여 Mcash 표시 정보를 갱신함
            WeakReferenceMessenger.Default.Register<Mcash>(this, (r, mcash) =>
            {
                if (mcash != null)
                {
                    UIThreadHelper.RunOnUIThread(() =>
                    {
                        SetMcashAccount(mcash);
                    });
                }
            });

            // Commands가 새로고침되었을 때 각각의 Command의 CanExecute 비활성화 여부를 다시 확인해 봄
            WeakReferenceMessenger.Default.Register<CommandsRefreshMessage, string>(this, nameof(IMcashTransaction), (r, message) =>
            {
                this.NotifyCanExecuteChanged();
            });
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            // Both registrations made in OnLoaded are removed, so the closed popup stops reacting
            // to Mcash and refresh messages.
            WeakReferenceMessenger.Default.Unregister<Mcash>(this);
            WeakReferenceMessenger.Default.Unregister<CommandsRefreshMessage, string>(this, nameof(IMcashTransaction));
        }

        /// <summary>
        /// 출금 이력 조회 화면으로 이동
        /// </summary>
        private void NavigateMcashHistory()
        {
            // The analytics event is sent before navigating to the history view.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(Infrastructure.Enums.AnalyticsEvent.MCash_HistoryClicked));

            _navigationService.NavigateTo(ViewModelType.McashHistory);
        }

        /// <summary>
        /// 거래 수단이 변경될 때 사용 가능한 잔량에 대한 정보 요청
        /// </summary>
        private async void LoadTransaction()
        {
            // The current amount is pushed again because the WithdrawableMcashAmount setter only
            // forwards changes, and a newly selected transaction would otherwise never receive it.
            IsUpdating = true;
            SetWithdrawableMcashAmount(WithdrawableMcashAmount);

            if (SelectedTransaction != null)
            {
                // With no selection nothing is loaded, and IsUpdating still returns to false
                // below.
                await SelectedTransaction.LoadAsync();
            }

            IsUpdating = false;
        }

        /// <summary>
        /// 출금 또는 송금 Command 실행
        /// </summary>
        /// <returns></returns>
        private async Task TransactAsync()
        {
            IsUpdating = true;
            // The result pairs a success flag (Item1) with an ErrorCode (Item2).
            var transactResult = await SelectedTransaction?.TransactAsync(Password);

            // Success removes the popup and returns early without clearing IsUpdating. On failure,
            // balances are refetched only for an IMcashWithdrawable transaction whose error is not
            // PASSWORD_INCORRECT; a wrong password or a failed non-withdrawable transaction keeps
            // the figures shown.
            if (transactResult.Item1)
            {
                _navigationService.Remove();
                return;
            }
            else if (SelectedTransaction is IMcashWithdrawable && transactResult.Item2 != ErrorCode.PASSWORD_INCORRECT)
            {
                // B캐시 금액 잠시 불투명하게 처리 후 갱신
                await GetMcashAsync();
            }

            IsUpdating = false;
        }

        /// <summary>
        /// Mcash 계좌에 대한 정보 요청
        /// </summary>
        /// <returns></returns>
        private async Task GetMcashAsync()
        {
            // A failed response leaves all displayed figures unchanged.
            var response = await _partnerService.GetMcashAsync();

            if (response.IsSuccess)
            {
                SetMcashAccount(response.Data);
            }
        }

        /// <summary>
        /// Mcash 계좌 정보 설정
        /// </summary>
        /// <param name="mcash"></param>
        private void SetMcashAccount(Mcash mcash)
        {
            // Copies all six figures from the account; the withdrawable amount goes through its
            // setter, so it reaches the selected transaction only when it differs from the current
            // value.
            McashBalance = mcash.McashAmount;
            AccountDeposit = mcash.AccountDepositAmount;
            PaymentDeposit = mcash.PaymentDepositAmount;
            PendingMcashAmount = mcash.PendingMcashAmount;
            WithdrawableMcashAmount = mcash.WithdrawableMcashAmount;
            WithdrawableMcashFetchTime = mcash.WithdrawableMcashFetchTime;
        }

        /// <summary>
        /// 출금이 가능한(IMcashWithdrawable) 거래 수단에 대해 출금 가능한 Mcash 설정
        /// </summary>
        /// <param name="amount"></param>
        private void SetWithdrawableMcashAmount(double amount)
        {
            // Transactions that are not IMcashWithdrawable, and a null selection, fail the type
            // test and are left untouched.
            if (SelectedTransaction is IMcashWithdrawable withdraw)
                withdraw.WithdrawableAmount = amount;
        }
    }
}
