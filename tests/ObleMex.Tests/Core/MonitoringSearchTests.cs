using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using Xunit;

namespace ObleMex.Tests.Core
{
    /// <summary>
    /// The order search that the monitoring tab builds from its inputs, sent through OrderService.
    /// </summary>
    public class MonitoringSearchTests
    {
        [Fact]
        public async Task RealTimeSearchSendsKeywordFieldStatusesAndLastDay()
        {
            CoreServices.SignedIn();
            var search = new MonitoringSearchInfo
            {
                SearchKeyword = " 홍길동 ",
                SearchOption = MonitoringSearchOption.AgentName,
                StartDate = DateTime.Today.AddDays(-3),
                EndDate = DateTime.Today,
                CheckedStatuses = new List<OrderStatus> { OrderStatus.ASSIGNED },
                SpcOptionalChecked = true,
                IsRealTimeMonitoring = true,
            };
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"orders\":[]}");

            var res = await CoreServices.Get<IOrderService>().FindOrdersAsync(search.ToOrderFilter(null));

            Assert.True(res.IsSuccess);
            var body = JObject.Parse(http.CallLog.Single().RequestBody);
            Assert.Equal("홍길동", (string)body["agentName"]["value"]);
            Assert.Null(body["orderNumber"]);
            Assert.Null(body["startDate"]);
            Assert.True((bool)body["lastDay"]);
            Assert.Equal(new[] { "ASSIGNED" }, body["statuses"].Select(x => (string)x));
            http.ShouldHaveCalled("*/api/manager/v2/orders/find");
        }
    }
}
