/*
 * Tests the Mcash window for withdrawal to the branch account and transfer to an agent, opened
 * either from the main view model's header command or directly through LoadedWindowAsync. Replies
 * are routed per URL with ForCallsTo, and a trailing RespondWith answers every other call. Each
 * test enters an amount and password, runs TransactCommand, then checks the request body, the
 * alert and whether the window removed itself. The withdrawal tab is selected after loading; the
 * transfer tab sits at index 1.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Presentation.ViewModel.Popup.SubPage;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// The Mcash window opened from the header: withdrawal to the branch's account and transfer to an agent.
    /// </summary>
    public class McashTransactionTests
    {
        /// <summary>
        /// Balance 50000 and withdrawable 40000; the balance is what the window shows.
        /// </summary>
        private const string McashReply = "{\"success\":true,\"mcashAmount\":{\"amount\":50000},\"withdrawableMcashAmount\":{\"amount\":40000}}";

        [Fact]
        public async Task WithdrawalOpensFromTheHeaderAndPostsAmountWithPassword()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            using var http = new HttpTest();
            // Withdrawal must be allowed before the header command opens the window.
            http.ForCallsTo("*/mcash/withdraw-allow-status").RespondWith("{\"success\":true,\"status\":\"ALLOW\"}");
            http.ForCallsTo("*/accounts").RespondWith("{\"success\":true,\"managerType\":\"PARTNER\",\"partner\":{\"id\":1}}");
            // The pattern ends at /mcash, so it answers the balance call and not the fee or
            // allow-status calls.
            http.ForCallsTo("*/mcash").RespondWith(McashReply);
            http.ForCallsTo("*/mcash-withdrawal-fee").RespondWith("{\"success\":true,\"mcashWithdrawalFee\":{\"amount\":500}}");
            // Every call not matched above, including the withdrawal POST itself, gets a plain
            // success.
            http.RespondWith("{\"success\":true}");

            // The header command checks the allow status first and only then asks navigation to
            // open the window.
            await Ui.Run(() => main.McashTransactionCommand.Execute(null));
            var opened = CoreServices.Navigation.Opened.Single();
            // The window is built from whatever parameters the header command passed.
            var vm = await LoadedWindowAsync(opened.Parameters);
            var refund = (McashTransactionRefundViewModel)vm.SelectedTransaction;
            refund.Amount = "10000";
            vm.Password = "pw";
            await Ui.Run(() => vm.TransactCommand.Execute(null));

            Assert.Equal(ViewModelType.McashTransaction, opened.Type);
            Assert.Equal(50000, vm.McashBalance);
            // Debit is the entered 10000 plus the 500 fee from the fee reply.
            Assert.Equal(10500, refund.Debit);
            // The amount is sent as a number with currency KRW, next to the password.
            http.ShouldHaveCalled("*/api/manager/v1/payments/withdraw-mcash").WithVerb(HttpMethod.Post)
                .WithRequestBody("{\"password\":\"pw\",\"amount\":{\"amount\":10000.0,\"currency\":\"KRW\"}}");
            // A successful withdrawal closes the window.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task TransferSendsTheAmountToTheChosenAgent()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // One agent, with id 7, for the transfer target list.
            http.ForCallsTo("*/agents/find").RespondWith("{\"success\":true,\"hasNext\":false,\"agents\":[{\"id\":7,\"user\":{\"name\":\"홍길동\"}}]}");
            http.RespondWith("{\"success\":true}");
            var vm = await LoadedWindowAsync();

            // Run through Ui.Run because selecting the transfer tab loads its agents from the find
            // call.
            await Ui.Run(() => vm.SelectedTransaction = vm.Transactions[1]);
            var transfer = (McashTransactionTransferViewModel)vm.SelectedTransaction;
            // The first entry is a "please select" placeholder, so the real agent is at index 1.
            Assert.Equal(new[] { Resources.please_select, "홍길동" }, transfer.TargetAgents.Select(a => a.Name));
            transfer.SelectedAgent = transfer.TargetAgents[1];
            transfer.Amount = "3000";
            vm.Password = "pw";
            await Ui.Run(() => vm.TransactCommand.Execute(null));

            // The agent search is filtered by partner 1.
            http.ShouldHaveCalled("*/api/manager/v1/agents/find").WithRequestBody("*\"partnerId\":{\"value\":1}*");
            // The transfer goes to the chosen agent's id 7.
            http.ShouldHaveCalled("*/api/manager/v1/payments/transfer-mcash").WithVerb(HttpMethod.Post)
                .WithRequestBody("{\"password\":\"pw\",\"amount\":{\"amount\":3000.0,\"currency\":\"KRW\"},\"toAgentId\":7}");
        }

        [Fact]
        public async Task WithdrawalNotAllowedShowsAWarningInsteadOfTheWindow()
        {
            CoreServices.SignedIn();
            var main = CoreServices.Get<MainViewModel>();
            using var http = new HttpTest();
            // Every call, the allow-status check included, returns NOT_ALLOW.
            http.RespondWith("{\"success\":true,\"status\":\"NOT_ALLOW\"}");

            await Ui.Run(() => main.McashTransactionCommand.Execute(null));

            Assert.Equal(Resources.msg_mcash_withdraw_notallow, CoreServices.Alerts.LastMessage);
            // A warning replaces the window, and navigation opens nothing.
            Assert.Empty(CoreServices.Navigation.Opened);
        }

        [Fact]
        public async Task ZeroAmountIsRefusedBeforeTheServer()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // This one reply answers every load call and supplies the 500 fee.
            http.RespondWith("{\"success\":true,\"mcashWithdrawalFee\":{\"amount\":500}}");
            var vm = await LoadedWindowAsync();
            ((McashTransactionRefundViewModel)vm.SelectedTransaction).Amount = "0";
            vm.Password = "pw";

            // The command stays enabled for a zero amount, so the refusal happens inside the
            // command rather than through CanExecute.
            Assert.True(vm.TransactCommand.CanExecute(null));
            await Ui.Run(() => vm.TransactCommand.Execute(null));

            http.ShouldNotHaveCalled("*/withdraw-mcash");
            Assert.Equal(Resources.msg_amount_is_zero, CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task FailedWithdrawalShowsTheReasonAndRereadsTheBalance()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The server refuses with a 400 and its own message text.
            http.ForCallsTo("*/withdraw-mcash").RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"NOT_ENOUGH_MCASH_BALANCE\",\"message\":\"balance\"}}", 400);
            http.ForCallsTo("*/mcash").RespondWith(McashReply);
            http.RespondWith("{\"success\":true,\"mcashWithdrawalFee\":{\"amount\":500}}");
            var vm = await LoadedWindowAsync();
            ((McashTransactionRefundViewModel)vm.SelectedTransaction).Amount = "90000";
            vm.Password = "pw";

            await Ui.Run(() => vm.TransactCommand.Execute(null));

            // The alert shows the local message mapped from the error code, not the server's
            // "balance" text.
            Assert.Equal(Resources.msg_mcash_insufficient_balance, CoreServices.Alerts.LastMessage);
            // The balance is read again after the failure and still shows 50000.
            Assert.Equal(50000, vm.McashBalance);
            // The window stays open after the failure.
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        /// <summary>
        /// The window as navigation opens it: its parameters, then Loaded (the withdrawal tab selected).
        /// </summary>
        private static async Task<McashTransactionViewModel> LoadedWindowAsync(params object[] parameters)
        {
            // Parameters are set before Loaded, in the order navigation uses; with no arguments an
            // empty array is passed.
            var vm = CoreServices.Get<McashTransactionViewModel>();
            vm.SetParameters(parameters);
            await Ui.Run(() => vm.LoadedCommand.Execute(null));
            return vm;
        }
    }
}
