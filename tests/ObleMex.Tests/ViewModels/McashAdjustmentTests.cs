/*
 * Drives the Mcash adjustment scheduler list and scheduler screen view models against Flurl's
 * faked HTTP layer, then checks the requests sent, the last alert and what the navigation fake
 * recorded. SignedIn makes user 11 the current partner manager, and the sender and receiver checks
 * compare against that user, so it runs before any list is built. Most tests follow the same path:
 * build the list for a partner or agent, run a list command, then Open the single screen the list
 * asked for and run that screen's command. Navigation.Opened, Navigation.Removed and
 * Alerts.LastMessage on CoreServices hold the outcome each test reads.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Mcash adjustment schedulers: the list of a branch or agent, a new scheduler and
    /// its target agents, stop, resume, delete, accept and recreating a declined one.
    /// </summary>
    public class McashAdjustmentTests
    {
        /// <summary>
        /// User id of the signed-in branch; Scheduler makes it the receiver by default, and the
        /// list refresh query after an operation is expected to carry it.
        /// </summary>
        private const long Me = 11;
        /// <summary>
        /// Minimal success reply, used where only the request and its side effects matter.
        /// </summary>
        private const string Ok = "{\"success\":true}";
        /// <summary>
        /// Serves both as the signed-in manager's partner and as the list target, so the list's
        /// target user and the signed-in user are the same id 11.
        /// </summary>
        private static readonly Partner MyBranch = new() { Id = 1, Name = "본점", User = new User { Id = Me } };

        /// <summary>
        /// A partner manager whose account (user 11) is the one the checks compare with.
        /// </summary>
        private static void SignedIn() =>
            CoreServices.SignedIn().User = new UserInfo(ManagerType.PARTNER, null, null, MyBranch);

        /// <summary>
        /// Builds the list the way navigation would, taking a partner or an agent as its target;
        /// the list queries schedulers by that target's user.
        /// </summary>
        private static McashAdjustmentSchedulersViewModel Schedulers(object target)
        {
            var vm = CoreServices.Get<McashAdjustmentSchedulersViewModel>();
            vm.SetParameters(target);
            return vm;
        }

        /// <summary>
        /// Opens the scheduler screen the list asked for, as the navigation service does.
        /// </summary>
        private static McashAdjustmentViewModel Open()
        {
            // Exactly one screen must have been requested; this fails when the list showed an
            // authority alert instead or opened several screens.
            var opened = Assert.Single(CoreServices.Navigation.Opened);
            // Stop, resume, delete, accept and recreate all go through this same create-screen
            // type; the passed parameters decide what it shows.
            Assert.Equal(ViewModelType.McashAdjustmentSchedulerCreate, opened.Type);
            var vm = CoreServices.Get<McashAdjustmentViewModel>();
            // The caller type is set before the parameters, in the same order the navigation
            // service uses.
            vm.SetCallViewModelType(typeof(McashAdjustmentSchedulersViewModel));
            vm.SetParameters(opened.Parameters);
            return vm;
        }

        /// <summary>
        /// Scheduler 7 of 30000 in 3 installments on day "5" of each month. With the defaults,
        /// agent 21 sends and the signed-in user 11 receives; tests swap these ids to exercise the
        /// acceptance and authority rules.
        /// </summary>
        private static McashAdjustmentScheduler Scheduler(McashAdjustmentStatus status, long sender = 21, long receiver = Me) => new()
        {
            Id = 7,
            SchedulerStatus = status,
            SchedulerTitle = "헬멧 대여료",
            SchedulerDescription = "헬멧 대여료 분납",
            MainCategory = McashMainCategory.RENTAL,
            SubCategory = Resources.mcash_subcategory_bike,
            SenderInfo = new McashAdjustmentApplicant { ApplicantUserId = sender, ApplicantType = McashApplicantType.Agent, ApplicantName = "홍길동" },
            ReceiverInfo = new McashAdjustmentApplicant { ApplicantUserId = receiver, ApplicantType = McashApplicantType.Partner, ApplicantName = "본점" },
            TotalAdjustmentAmount = 30000,
            InstallmentCount = 3,
            StartedAt = ServerDateTime.Today,
            MonthlyInterval = new[] { "5" },
        };

        /// <summary>
        /// A new scheduler for an employed agent, opened from the agent's list and filled in.
        /// </summary>
        private static McashAdjustmentViewModel NewAgentScheduler()
        {
            // An employed agent of partner 1 with user 21, so the new scheduler's sender is agent
            // 21 and its receiver the signed-in partner 11.
            var list = Schedulers(new Agent { Name = "홍길동", EmploymentStatus = EmploymentStatus.Employed, Partner = new Partner { Id = 1 }, User = new User { Id = 21 } });
            Assert.True(list.CreateSchedulerCommand.CanExecute(null));
            list.CreateSchedulerCommand.Execute(null);
            var vm = Open();
            // These four values are the ones the POST body and the period tests depend on.
            vm.Scheduler.Title = "헬멧 대여료";
            vm.Scheduler.TotalAmount = 30000;
            vm.Scheduler.InstallmentCount = 3;
            vm.Scheduler.Description = "헬멧 대여료 분납";
            return vm;
        }

        [Fact]
        public async Task SchedulerSearchAsksForTheTargetsSchedulersByName()
        {
            SignedIn();
            // The target partner's user is 31, not the signed-in 11, so the query must be built
            // from the target.
            var vm = Schedulers(new Partner { Id = 3, Name = "강남지점", User = new User { Id = 31 } });
            using var http = new HttpTest();
            // Status and category arrive as strings and must come out as the enum values asserted
            // below.
            http.RespondWith("{\"success\":true,\"mcashAdjustmentSchedulerInfos\":[{\"id\":7,\"schedulerTitle\":\"헬멧 대여료\",\"schedulerStatus\":\"IN_PROGRESS\",\"mainCategory\":\"RENTAL\"}]}");
            vm.SearchOption = McashAdjustmentSchedulerSearchOption.SchedulerName;
            vm.SearchKeyword = "헬멧";

            // Awaited through Ui.Run so the asynchronous search has finished before the request
            // and the rows are checked.
            await Ui.Run(() => vm.FindSchedulersCommand.Execute(null));

            // The trailing wildcard lets the query string follow the path; the three parameters
            // are the target's user, its type and the keyword.
            http.ShouldHaveCalled("*/api/manager/v1/payments/adjustment-schedulers*").WithVerb(HttpMethod.Get)
                .WithQueryParam("ApplicantUserId", 31).WithQueryParam("ApplicantType", "PARTNER").WithQueryParam("SchedulerName", "헬멧");
            var row = Assert.Single(vm.AdjustmentSchedulerList);
            Assert.Equal(McashAdjustmentStatus.IN_PROGRESS, row.SchedulerStatus);
            Assert.Equal(McashMainCategory.RENTAL, row.MainCategory);
        }

        [Fact]
        public async Task ManualSearchPeriodOverTheLimitIsCutToAWeek()
        {
            SignedIn();
            var vm = Schedulers(MyBranch);
            using var http = new HttpTest();
            // Manual period starting 100 days back, with no end date chosen.
            vm.SearchPeriod = McashAdjustmentSchedulerSearchPeriod.Manual;
            vm.StartDate = ServerDateTime.Today.AddDays(-100);

            await Ui.Run(() => vm.FindSchedulersCommand.Execute(null));

            // The search is refused on the client, so no request goes out.
            http.ShouldNotHaveMadeACall();
            // The end date is moved to a week after the start: minus 100 days plus 7 gives minus
            // 93 from today.
            Assert.Equal(ServerDateTime.Today.AddDays(-93), vm.EndDate);
            Assert.Equal(string.Format(Resources.msg_search_period, 92), CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task NewSchedulerPostsSenderReceiverAndContentAndCloses()
        {
            SignedIn();
            var vm = NewAgentScheduler();
            using var http = new HttpTest();
            http.RespondWith(Ok);

            // The new scheduler's sender and receiver come from the agent the list was opened for
            // and the signed-in partner.
            await Ui.Run(() => vm.CreateCommand.Execute(null));

            // The category is LEASE even though nothing was set, so that is the new scheduler's
            // default. The amount is serialised as 30000.0, and the * wildcards skip fields
            // between and after the checked ones.
            http.ShouldHaveCalled("*/api/manager/v1/payments/adjustment-schedulers").WithVerb(HttpMethod.Post).WithRequestBody(
                "{\"senders\":[{\"mcashApplicantType\":\"AGENT\",\"userId\":21}],\"receiver\":{\"mcashApplicantType\":\"PARTNER\",\"userId\":11}," +
                "\"schedulerContent\":{\"mainCategory\":\"LEASE\",*\"schedulerTitle\":\"헬멧 대여료\",\"schedulerDescription\":\"헬멧 대여료 분납\",\"totalAdjustmentAmount\":30000.0,\"installmentCount\":3,*");
            // After success the screen shows the created message and removes itself once.
            Assert.Equal(Resources.mcash_adjustment_scheduler_has_been_created, CoreServices.Alerts.LastMessage);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task NewSchedulerWhileOneRunsShowsItsMessageAndStaysOpen()
        {
            SignedIn();
            var vm = NewAgentScheduler();
            using var http = new HttpTest();
            // A 400 reply whose error code names a scheduler already in progress.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"SCHEDULER_IN_PROGRESS_EXIST\"}}", 400);

            await Ui.Run(() => vm.CreateCommand.Execute(null));

            // The error code is mapped to a local resource message.
            Assert.Equal(Resources.msg_scheduler_in_progress_exist, CoreServices.Alerts.LastMessage);
            // The screen stays open after the failure.
            Assert.Equal(0, CoreServices.Navigation.Removed);
            // The command is enabled again after the failed call, so the user can retry.
            Assert.True(vm.CreateCommand.CanExecute(null));
        }

        [Fact]
        public void TickingAndUntickingADayRecomputesThePeriod()
        {
            SignedIn();
            var vm = NewAgentScheduler();
            // Picks the monthly schedule, which brings a default day-of-month tick with it.
            vm.Scheduler.Schedule = vm.McashAdjustmentSchedules.Single(s => s.Interval == McashAdjustmentInterval.Monthly);
            vm.Scheduler.StartsAt = new DateTime(2026, 12, 10);
            // Starting on the 10th with only day 1 ticked gives executions on the 1st of the next
            // three months, one per installment.
            Assert.Equal((new DateTime(2027, 1, 1), new DateTime(2027, 3, 1)), (vm.Scheduler.FirstExecutesAt, vm.Scheduler.LastExecutesAt));

            // The day picker adds and removes the days it ticks in the bound list itself.
            vm.Scheduler.SchedulerIntervals.Add(vm.Scheduler.Schedule.GetList(["15"]).Single());
            // With days 1 and 15 ticked, the three executions from the 10th are the 15th of the
            // same month, then the 1st and the 15th of the next month, so the last falls on that
            // 15th.
            Assert.Equal((new DateTime(2026, 12, 15), new DateTime(2027, 1, 15)), (vm.Scheduler.FirstExecutesAt, vm.Scheduler.LastExecutesAt));

            vm.Scheduler.SchedulerIntervals.Remove(vm.Scheduler.Schedule.GetList(["1"]).Single());
            // With only day 15 left, the executions fall on the 15th of three months in a row, so
            // the last moves one month later.
            Assert.Equal((new DateTime(2026, 12, 15), new DateTime(2027, 2, 15)), (vm.Scheduler.FirstExecutesAt, vm.Scheduler.LastExecutesAt));
        }

        [Fact]
        public void TargetAgentsComeCheckedForTheSendersAndGoBackChosen()
        {
            SignedIn();
            var vm = NewAgentScheduler();
            using var http = new HttpTest();
            // Agents 21 and 22, both of partner 1; agent 21 is already the scheduler's sender.
            http.RespondWith("{\"success\":true,\"targetAgents\":[{\"userId\":21,\"agentName\":\"홍길동\",\"partner\":{\"partnerId\":1}}," +
                "{\"userId\":22,\"agentName\":\"김철수\",\"partner\":{\"partnerId\":1}}]}");
            // The modal hook runs the picker inline while the command navigates: agent 21 arrives
            // checked, then the test ticks 22 and applies.
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                Assert.Equal(ViewModelType.McashAdjustmentTargetAgents, type);
                var picker = Screen.Picker<McashAdjustmentTargetAgentsViewModel>(typeof(McashAdjustmentViewModel), parameters);
                Assert.Equal(new[] { true, false }, picker.Agents.Select(a => a.IsChecked));
                picker.Agents[1].IsChecked = true;
                picker.CheckAgentCommand.Execute(null);
                picker.ApplyCommand.Execute(null);
            };

            // The target-agents list is fetched before the picker opens.
            vm.NavigateMcashAdjustmentTargetAgentsCommand.Execute(null);

            http.ShouldHaveCalled("*/api/manager/v1/payments/adjustment-schedulers/target-agents").WithVerb(HttpMethod.Get);
            // Both chosen agents come back as senders, each with its partner id.
            Assert.Equal(new[] { (21L, 1L), (22L, 1L) }, vm.Scheduler.Senders.Select(a => (a.UserId, a.PartnerId)));
            // The summary shows the first sender's name and the count of the others, here 1.
            Assert.Equal(string.Format(Resources.and_others_people_format, "홍길동", 1), vm.Scheduler.Senders.Summary);
        }

        /// <summary>
        /// Each row gives the scheduler status, the screen command to run, the expected route and
        /// verb, and the resource key of the success message.
        /// </summary>
        [Theory]
        [InlineData(McashAdjustmentStatus.IN_PROGRESS, "Stop", "*/adjustment-schedulers/7/stop", "PUT", nameof(Resources.mcash_adjustment_scheduler_has_been_stopped))]
        [InlineData(McashAdjustmentStatus.STOPPED, "Resume", "*/adjustment-schedulers/7/resume", "PUT", nameof(Resources.mcash_adjustment_scheduler_has_been_resumed))]
        [InlineData(McashAdjustmentStatus.STOPPED, "Delete", "*/adjustment-schedulers/7", "DELETE", nameof(Resources.mcash_adjustment_scheduler_has_been_deleted))]
        [InlineData(McashAdjustmentStatus.UNSETTLED, "Accept", "*/adjustment-schedulers/7/accept-decline?acceptance=True", "PUT", nameof(Resources.mcash_adjustment_accepted))]
        public async Task SchedulerFromTheListReachesItsOperationAndCloses(McashAdjustmentStatus status, string command, string route, string verb, string message)
        {
            SignedIn();
            var list = Schedulers(MyBranch);
            // Only the sender may accept, so the unsettled case makes user 11 the sender and 21
            // the receiver; the other cases keep 11 as receiver, who alone may stop, resume or
            // delete.
            list.ChangeSchedularStatusCommand.Execute(status == McashAdjustmentStatus.UNSETTLED ? Scheduler(status, sender: Me, receiver: 21) : Scheduler(status));
            var vm = Open();
            using var http = new HttpTest();
            http.RespondWith(Ok);
            // Any name other than the three listed maps to the accept command.
            var operation = command switch { "Stop" => vm.StopCommand, "Resume" => vm.ResumeCommand, "Delete" => vm.DeleteCommand, _ => vm.AcceptCommand };

            // Accept takes true, which appears in the route as acceptance=True; the other commands
            // take null.
            await Ui.Run(() => operation.Execute(command == "Accept" ? true : null));

            http.ShouldHaveCalled(route).WithVerb(new HttpMethod(verb));
            // After the operation the list is reloaded for user 11.
            http.ShouldHaveCalled("*/payments/adjustment-schedulers?*ApplicantUserId=11*").WithVerb(HttpMethod.Get);
            // InlineData needs compile-time constants, so rows carry the resource key and the text
            // is looked up here in the current culture.
            Assert.Equal(Resources.ResourceManager.GetString(message, Resources.Culture), CoreServices.Alerts.LastMessage);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Theory]
        [InlineData(McashAdjustmentStatus.IN_PROGRESS, nameof(Resources.mcash_adjustment_scheduler_authority_error))]
        [InlineData(McashAdjustmentStatus.UNSETTLED, nameof(Resources.mcash_adjustment_scheduler_acceptance_authority_error))]
        public void OnlyTheReceiverChangesASchedulerAndOnlyTheSenderAcceptsIt(McashAdjustmentStatus status, string message)
        {
            SignedIn();
            var list = Schedulers(MyBranch);

            // Signed-in user 11 is neither sender 21 nor receiver 31, so both statuses fail the
            // authority check.
            list.ChangeSchedularStatusCommand.Execute(Scheduler(status, sender: 21, receiver: 31));

            // The check happens in the list, so no screen is opened.
            Assert.Empty(CoreServices.Navigation.Opened);
            Assert.Equal(Resources.ResourceManager.GetString(message, Resources.Culture), CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task DeclinedSchedulerIsRecreatedAsANewOne()
        {
            SignedIn();
            var list = Schedulers(MyBranch);
            // A declined scheduler still opens in the same screen, with user 11 as receiver.
            list.ChangeSchedularStatusCommand.Execute(Scheduler(McashAdjustmentStatus.DECLINED));
            var vm = Open();
            // It opens read-only.
            Assert.False(vm.Editable);
            using var http = new HttpTest();
            http.RespondWith(Ok);

            // Recreate turns the shown scheduler into a new draft before it is created.
            vm.RecreateCommand.Execute(null);
            await Ui.Run(() => vm.CreateCommand.Execute(null));

            Assert.True(vm.Editable);
            Assert.Equal(McashAdjustmentViewOperation.Create, vm.Operation);
            // The id is cleared, so the request is a create and not an update of scheduler 7.
            Assert.Null(vm.Scheduler.Id);
            // Sender, title and the monthly day are carried over from the declined scheduler into
            // the new request.
            http.ShouldHaveCalled("*/api/manager/v1/payments/adjustment-schedulers").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"userId\":21*\"schedulerTitle\":\"헬멧 대여료\"*\"monthlyInterval\":\"5\"*");
            Assert.Equal(Resources.mcash_adjustment_scheduler_has_been_created, CoreServices.Alerts.LastMessage);
        }
    }
}
