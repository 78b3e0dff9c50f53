/*
 * Exercises the REST clients with Flurl's HttpTest intercepting every request, so each test queues
 * responses and then checks the recorded calls. The fake Config gives the server address and a
 * token that is read again on each call. The tests touch static state on Configuration: the app
 * version, the error event and the server-derived clock.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using TorviVex;
using TorviVex.Api;
using TorviVex.Api.Interface;
using TorviVex.Model;
using TorviVex.Model.TermsOfUse;
using Xunit;

namespace ObleMex.Tests.TorviVex
{
    /// <summary>
    /// TorviVexModel's REST clients against Flurl's HttpTest, which stands in for the back end.
    /// </summary>
    public class ApiClientTests
    {
        private class Config : IApiConfig
        {
            /// <summary>
            /// Public and mutable so the test can swap the token between two calls and see which
            /// one each request carried.
            /// </summary>
            public string Token = "first";
            public string ServerUrl => "http://localhost:5000";
            public string GetAccessToken() => Token;
        }

        [Fact]
        public async Task CallCarriesCurrentTokenAndUserAgent()
        {
            using var http = new HttpTest();
            http.RespondWith("{}").RespondWith("{}");
            var config = new Config();
            var api = new TermsOfUseApi(config);
            // A static setting, so it is set before the first call; the expected User-Agent is
            // built from it.
            Configuration.AppVersion = "1.2.3";

            await api.GetLoginAgreementsAsync();
            config.Token = "second";
            await api.GetLoginAgreementsAsync();

            http.ShouldHaveCalled("http://localhost:5000/api/manager/v1/agreements/login")
                .WithOAuthBearerToken("first").WithHeader("User-Agent", "ManagerPC/1.2.3").Times(1);
            http.ShouldHaveCalled("http://localhost:5000/api/manager/v1/agreements/login")
                .WithOAuthBearerToken("second").Times(1);
        }

        [Fact]
        public async Task FailingCallRaisesErrorOccurredInsteadOfThrowing()
        {
            using var http = new HttpTest();
            http.RespondWith("{\"code\":\"USER_NOT_FOUND\"}", 400);
            var raised = new TaskCompletionSource<ErrorEventArgs>();
            EventHandler<ErrorEventArgs> handler = (s, e) => raised.TrySetResult(e);
            Configuration.ErrorOccurred += handler;
            try
            {
                var res = await new TermsOfUseApi(new Config()).PostSignAgreementsAsync(new SignAgreementsReq());

                // The wait is capped at five seconds. If WhenAny returns the delay task, the event
                // never fired and the assertion fails.
                Assert.Same(raised.Task, await Task.WhenAny(raised.Task, Task.Delay(5000)));
                var args = await raised.Task;
                Assert.Equal(400, args.StatusCode);
                Assert.Equal("{\"code\":\"USER_NOT_FOUND\"}", args.ResponseContent);
            }
            finally
            {
                // ErrorOccurred is static, so the handler is detached even when an assertion
                // fails, and it cannot catch later tests' errors.
                Configuration.ErrorOccurred -= handler;
            }
        }

        [Fact]
        public async Task DateHeaderMovesCurrentDateTime()
        {
            using var http = new HttpTest();
            var serverTime = DateTime.UtcNow.AddHours(3);
            // Format "R" writes an RFC 1123 date, which drops fractions of a second. A clock three
            // hours ahead cannot be mistaken for the local clock.
            http.RespondWith("{}", headers: new { Date = serverTime.ToString("R") });

            await new TermsOfUseApi(new Config()).GetInformedAgreementsAsync();

            // The expected value is in local time. The five-second window absorbs the dropped
            // fraction and the time the call takes.
            Assert.InRange((Configuration.CurrentDateTime - serverTime.ToLocalTime()).TotalSeconds, -5, 5);
        }

        [Fact]
        public async Task QueryLeavesOutNullOptionalValues()
        {
            using var http = new HttpTest();
            http.RespondWith("[]");

            // Every argument after the order id is null except page 0. The expected URL keeps
            // page=0, so zero is sent while the nulls are left out.
            var events = await new MonitoringServiceApi(new Config()).FindOrderEventsAsync(7, null, null, null, 0, null);

            Assert.Empty(events);
            var url = http.CallLog.Single().Request.Url.ToString();
            Assert.Equal("http://localhost:5000/api/manager/v1/monitoring/order-events?orderId=7&page=0", url);
        }
    }
}
