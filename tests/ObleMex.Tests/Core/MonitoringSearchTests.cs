/*
 * Checks the order search the monitoring screens send and the agent map's settings, with HttpTest
 * answering the calls. MonitoringSearchInfo.ToOrderFilter turns the screen inputs into a filter
 * that FindOrdersAsync posts as JSON, and the test reads that body back. The monitoring view
 * model's town search is run through its command on the UI helper. The assignment view model and
 * the map address are read straight from the container.
 */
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
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Tests.ViewModels;
using Xunit;

namespace ObleMex.Tests.Core
{
    /// <summary>
    /// The order search that the monitoring tab builds from its inputs, sent through OrderService;
    /// the agent map's search inputs and page address.
    /// </summary>
    public class MonitoringSearchTests
    {
        [Fact]
        public async Task RealTimeSearchSendsKeywordFieldStatusesAndLastDay()
        {
            CoreServices.SignedIn();
            // Real-time monitoring with dates three days apart: the expected body carries lastDay
            // instead of a start date.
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
            // The keyword is trimmed and sent under the field that the chosen option names,
            // agentName here. The order number field is left out altogether.
            Assert.Equal("홍길동", (string)body["agentName"]["value"]);
            Assert.Null(body["orderNumber"]);
            Assert.Null(body["startDate"]);
            Assert.True((bool)body["lastDay"]);
            // Statuses are sent as their enum names.
            Assert.Equal(new[] { "ASSIGNED" }, body["statuses"].Select(x => (string)x));
            http.ShouldHaveCalled("*/api/manager/v2/orders/find");
        }
    
        [Fact]
        public async Task TownSearchFetchesAllOrdersAndShowsOnlyMatches()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<MonitoringViewModel>();
            vm.SelectedSearchOption = MonitoringSearchOption.DestEupMyunDong;
            vm.SearchKeyword = "논현동";
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"totalItems\":2,\"totalPages\":1,\"orders\":[" +
                "{\"id\":1,\"orderNumber\":\"N-1\",\"dest\":{\"address\":{\"eupMyunDong\":\"삼성동\"}}}," +
                "{\"id\":2,\"orderNumber\":\"N-2\",\"dest\":{\"address\":{\"eupMyunDong\":\"논현동\"}}}]}");

            await Ui.Run(() => vm.SearchOrderCommand.Execute(null));

            // The page size is int.MaxValue, so all orders come back in one page. The match on the
            // destination town is then made in the program. That leaves only N-2, and a count of 1
            // rather than the reply's totalItems of 2.
            http.ShouldHaveCalled("*/api/manager/v2/orders/find").WithRequestBody("*\"size\":2147483647*");
            Assert.Equal("N-2", Assert.Single(vm.Orders).Number);
            Assert.Equal(1, vm.TotalOrderCount);
        }

        [Fact]
        public void AgentMapOffersOnlyTheStatusesItsFilterShows()
        {
            CoreServices.SignedIn();

            var vm = CoreServices.Get<OrderAssignmentViewModel>();

            // Only ON_ORDER and OFF_ORDER are offered, in that order.
            Assert.Equal(new AgentOrderStatus?[] { AgentOrderStatus.ON_ORDER, AgentOrderStatus.OFF_ORDER }, vm.AgentOrderStatusList);
        }

        [Fact]
        public void MapPageAddressKeepsTheTimestampAsQuery()
        {
            var settings = CoreServices.Get<IUserSettingsService>();

            // MapUrl is expected to be a file path ending in map/map.html. Appending a query must
            // keep that path and show up as Uri.Query.
            var uri = new Uri($"{settings.MapUrl}?timestamp=1");

            Assert.Equal("?timestamp=1", uri.Query);
            Assert.True(uri.IsFile);
            Assert.EndsWith("/map/map.html", uri.AbsolutePath);
        }
    }
}
