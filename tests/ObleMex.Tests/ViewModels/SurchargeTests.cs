/*
 * Tests for the surcharge screens. Each test calls CoreServices.SignedIn(), resolves a view model
 * from CoreServices, and fakes the server with Flurl's HttpTest. It runs commands through Ui.Run,
 * which waits for the async void work they start, then checks the recorded calls, the view model's
 * state, the last alert and the navigation counters. HttpTest is disposed at the end of each test,
 * so faked responses never reach another test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Surcharges: overload requests (search, approve, reject, detail and photos) and
    /// the weather surcharge history.
    /// </summary>
    public class SurchargeTests
    {
        /// <summary>
        /// A bare success envelope, used as the fallback reply for calls that no ForCallsTo filter
        /// matches.
        /// </summary>
        private const string Ok = "{\"success\":true}";

        /// <summary>
        /// Builds one request's detail reply with the given status. Its three photo URLs are the
        /// ones the photos test walks through: b.jpg is the middle entry and c.jpg the last.
        /// </summary>
        private static string Request(string status) =>
            "{\"success\":true,\"data\":{\"id\":5,\"orderId\":50,\"storeName\":\"김밥천국\",\"status\":\"" + status + "\"," +
            "\"decisionReason\":\"사진과 다른 물품\",\"overloadPhotoUrlList\":[\"a.jpg\",\"b.jpg\",\"c.jpg\"]}}";



        [Fact]
        public async Task OverloadSearchSendsTickedStatusAndTrimmedStoreNameAndKeepsTheStatusList()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ExtraChargeOverloadViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":1,\"data\":[{\"id\":5,\"storeName\":\"김밥천국\",\"status\":\"AWAITING\"}]}");
            foreach (var status in vm.SearchStatuses.Where(s => s != OverloadRequestStatus.Awaiting))
            {
                vm.SelectedSearchStatuses.Remove(status);
            }
            vm.SelectedSearchKeywordOption = OverloadSearchOption.StoreName;
            // The surrounding spaces must be trimmed: the query must carry "김밥", not " 김밥 ".
            vm.SearchKeyword = " 김밥 ";

            // Ui.Run throws a TimeoutException if the started work is still running after 10
            // seconds. It rethrows the first exception raised in posted continuations.
            await Ui.Run(() => vm.SearchOverloadRequestsCommand.Execute(null));

            Assert.Equal(Enum.GetValues(typeof(OverloadRequestStatus)).Length, vm.SearchStatuses.Count);

            http.ShouldHaveCalled("*/api/manager/v1/overload-requests").WithVerb(HttpMethod.Get)
                .WithQueryParam("statuses", "AWAITING").WithQueryParam("storeName", "김밥").WithoutQueryParam("agentName");
            var row = Assert.Single(vm.OverloadRequests);
            Assert.Equal("김밥천국", row.StoreName);
            Assert.Equal(OverloadRequestStatus.Awaiting, row.Status);
        }

        [Fact]
        public async Task OverloadSearchRefusesOneLetterStoreName()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ExtraChargeOverloadViewModel>();
            using var http = new HttpTest();
            vm.SelectedSearchKeywordOption = OverloadSearchOption.StoreName;
            // Trimmed, this is a single character, below the minimum of 2 that the expected alert
            // is formatted with. The search must stop before any HTTP call.
            vm.SearchKeyword = " 김 ";

            await Ui.Run(() => vm.SearchOverloadRequestsCommand.Execute(null));

            http.ShouldNotHaveMadeACall();
            Assert.Equal(string.Format(Resources.min_search_length_for_storename, 2), CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task ApprovingARequestReloadsItsRow()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ExtraChargeOverloadViewModel>();
            var request = new OverloadRequest { Id = 5, Status = OverloadRequestStatus.Awaiting };
            // The row is added by hand so that the approve command has an existing row to reload.
            vm.OverloadRequests.Add(request);
            using var http = new HttpTest();
            // This filter ends in /5, so it matches only the detail GET and not /5/approve. The
            // approve POST falls through to the Ok reply.
            http.ForCallsTo("*/overload-requests/5").RespondWith(Request("APPROVED"));
            http.RespondWith(Ok);

            await Ui.Run(() => vm.ApproveRequestCommand.Execute(request));

            http.ShouldHaveCalled("*/api/manager/v1/overload-requests/5/approve").WithVerb(HttpMethod.Post);
            http.ShouldHaveCalled("*/api/manager/v1/overload-requests/5").WithVerb(HttpMethod.Get);
            // Single means the reloaded row takes the old one's place instead of being appended.
            // Its status comes from the APPROVED reply.
            Assert.Equal(OverloadRequestStatus.Approved, Assert.Single(vm.OverloadRequests).Status);
            Assert.Equal(Resources.overload_approved_guide, CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task ApprovingARequestTheAgentCanceledReloadsTheList()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ExtraChargeOverloadViewModel>();
            vm.SelectedSearchStatuses = new List<OverloadRequestStatus> { OverloadRequestStatus.Awaiting };
            var request = new OverloadRequest { Id = 5 };
            vm.OverloadRequests.Add(request);
            using var http = new HttpTest();
            // A 400 with the OVERLOAD_CANCELED_BY_AGENT code makes the view model reload the whole
            // list rather than the single row.
            http.ForCallsTo("*/approve").RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"OVERLOAD_CANCELED_BY_AGENT\",\"displayMessage\":\"기사가 취소한 요청입니다\"}}", 400);
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":0,\"data\":[]}");

            await Ui.Run(() => vm.ApproveRequestCommand.Execute(request));

            // The "?*" pattern matches only the list URL with a query string, which keeps it apart
            // from the detail path checked on the next line.
            http.ShouldHaveCalled("*/api/manager/v1/overload-requests?*").WithVerb(HttpMethod.Get);
            http.ShouldNotHaveCalled("*/api/manager/v1/overload-requests/5");
            // The reloaded list reply is empty, so the manually added row must be gone.
            Assert.Empty(vm.OverloadRequests);
            Assert.Equal("기사가 취소한 요청입니다", CoreServices.Alerts.LastMessage);
        }

        [Fact]
        public async Task RejectingPostsTheReasonAndCloses()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<OverloadRejectReasonInputViewModel>();
            // The literal 5L boxes a long, not an int, so the view model receives the id as a
            // long.
            vm.SetParameters(5L);
            vm.Reason = "사진과 다른 물품";
            using var http = new HttpTest();
            http.RespondWith(Ok);

            await Ui.Run(() => vm.RejectRequestCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/overload-requests/5/reject").WithVerb(HttpMethod.Post)
                .WithRequestBody("{\"decisionReason\":\"사진과 다른 물품\"}");
            Assert.Equal(Resources.overload_rejected_guide, CoreServices.Alerts.LastMessage);
            // One Remove call means the popup closed itself once after a successful reject.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task DetailLoadsTheRequestAndApprovesIt()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<OverloadRequestDetailViewModel>();
            using var http = new HttpTest();
            http.ForCallsTo("*/overload-requests/5").RespondWith(Request("AWAITING"));
            http.RespondWith(Ok);

            // SetParameters starts loading without returning a task. Ui.Until polls up to 400
            // times at 25 ms, about 10 seconds, and returns silently on timeout, so a failed load
            // shows up in the asserts that follow.
            vm.SetParameters(5L);
            await Ui.Until(() => vm.OverloadDetail != null);
            Assert.True(vm.ProcessDecisionCommand.CanExecute(null));
            // Approved = true selects the approve branch, which is why the POST goes to /approve.
            vm.Approved = true;
            await Ui.Run(() => vm.ProcessDecisionCommand.Execute(null));

            Assert.Equal("김밥천국", vm.OverloadDetail.StoreName);
            http.ShouldHaveCalled("*/api/manager/v1/overload-requests/5/approve").WithVerb(HttpMethod.Post);
            Assert.Equal(Resources.overload_decided_guide, CoreServices.Alerts.LastMessage);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task DetailOpensPhotosAtTheChosenOne()
        {
            CoreServices.SignedIn();
            var detail = CoreServices.Get<OverloadRequestDetailViewModel>();
            using var http = new HttpTest();
            http.RespondWith(Request("APPROVED"));
            detail.SetParameters(5L);
            await Ui.Until(() => detail.OverloadDetail != null);

            // Executed directly, without Ui.Run, because opening the photos screen only records a
            // navigation request.
            detail.NavigateToPhotosCommand.Execute("b.jpg");
            var opened = Assert.Single(CoreServices.Navigation.Opened);
            var vm = CoreServices.Get<OverloadPhotosViewModel>();
            // The recorded parameters are handed to a freshly resolved photos view model by hand,
            // since the recorder does not build screens. Starting at b.jpg, index 1 of 3, Next
            // moves to c.jpg. DisplayIndex then reads 3 (one-based), and Next is disabled at the
            // last photo.
            vm.SetParameters(opened.Parameters);
            vm.NextPhotoCommand.Execute(null);

            Assert.Equal(ViewModelType.OverloadPhotos, opened.Type);
            Assert.Equal("c.jpg", vm.CurrentPhotoUrl);
            Assert.Equal(3, vm.DisplayIndex);
            Assert.False(vm.NextPhotoCommand.CanExecute(null));
        }

        [Fact]
        public async Task WeatherHistoryPostsMyBranchAndListsChanges()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ExtraChargeWeatherViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalPages\":1,\"totalItems\":1,\"weatherExtraCharges\":[{\"id\":3,\"enabledBy\":{\"name\":\"홍길동\"}}]}");
            // Starts 30 days back, a range that the mending cases below leave untouched.
            vm.StartDate = ServerDateTime.Today.AddDays(-30);

            await Ui.Run(() => vm.SearchWeatherExtraChargeListCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/settings/weather-extra-charge/history").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"partnerId\":1*");
            Assert.Equal("홍길동", Assert.Single(vm.WeatherExtraCharges).EnabledBy.Name);
        }

        [Fact]
        public async Task WeatherHistoryTheServerRefusesShowsItsMessage()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ExtraChargeWeatherViewModel>();
            using var http = new HttpTest();
            // The server's displayMessage must reach the alert unchanged, and the list must stay
            // empty.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"FAILED\",\"displayMessage\":\"조회할 수 없습니다\"}}", 400);

            await Ui.Run(() => vm.SearchWeatherExtraChargeListCommand.Execute(null));

            Assert.Equal("조회할 수 없습니다", CoreServices.Alerts.LastMessage);
            Assert.Empty(vm.WeatherExtraCharges);
        }

        /// <summary>
        /// Row one: a start 100 days back with end today has its end pulled to 92 days after the
        /// start, at -8. Row two: a start today after an end 3 days back has its start moved onto
        /// the end, at -3.
        /// </summary>
        [Theory]
        [InlineData(-100, 0, -100, -8)]
        [InlineData(0, -3, -3, -3)]
        public async Task WeatherHistoryMendsAWrongRangeInsteadOfSearching(int start, int end, int mendedStart, int mendedEnd)
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<ExtraChargeWeatherViewModel>();
            using var http = new HttpTest();
            vm.StartDate = ServerDateTime.Today.AddDays(start);
            vm.EndDate = ServerDateTime.Today.AddDays(end);

            await Ui.Run(() => vm.SearchWeatherExtraChargeListCommand.Execute(null));

            // A mended range replaces the search, so no request is sent.
            http.ShouldNotHaveMadeACall();
            Assert.Equal(ServerDateTime.Today.AddDays(mendedStart), vm.StartDate);
            Assert.Equal(ServerDateTime.Today.AddDays(mendedEnd), vm.EndDate);
        }
    }
}
