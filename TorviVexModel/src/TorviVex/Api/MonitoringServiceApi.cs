/*
 * Fetches order events from the manager monitoring endpoint, filtered by order id, tracking
 * number, ralnolinOrderNumber or type, with the bearer token read from the config when the request
 * is built. Every filter and both paging values are nullable and are dropped from the query when
 * null, so a call with all nulls sends the bare path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using TorviVex.Api.Interface;
using TorviVex.Client;
using TorviVex.Model.MonitoringService;

namespace TorviVex.Api
{
    /// <summary>
    /// Client for the order event history. The reply is a bare list, not a BaseResponse.
    /// </summary>
    public class MonitoringServiceApi : ApiBase, IMonitoringServiceApi
    {
        public MonitoringServiceApi(IApiConfig apiConfig) : base(new LastMileClient(apiConfig.ServerUrl), apiConfig.GetAccessToken)
        {
        }

        public Task<List<MonitoringServiceOrderEventRes>> FindOrderEventsAsync(long? orderId, string orderTrackingNumber, string ralnolinOrderNumber, string type, int? page, int? size)
        {
            // page and size are passed through unchecked, so a zero or negative value reaches the
            // server exactly as given.
            return RestClient.Request("/api/manager/v1/monitoring/order-events")
                .WithOAuthBearerToken(GetToken())
                .SetQueryParam("orderId", orderId, NullValueHandling.Remove)
                .SetQueryParam("orderTrackingNumber", orderTrackingNumber, NullValueHandling.Remove)
                .SetQueryParam("ralnolinOrderNumber", ralnolinOrderNumber, NullValueHandling.Remove)
                .SetQueryParam("type", type, NullValueHandling.Remove)
                .SetQueryParam("page", page, NullValueHandling.Remove)
                .SetQueryParam("size", size, NullValueHandling.Remove)
                .GetJsonAsync<List<MonitoringServiceOrderEventRes>>();
        }
    }
}
