/*
 * Calls IOrderService through the program's container, with Flurl's HttpTest answering, to check
 * the token handling that [Auth] adds. A token that expires within the limit leads to a token
 * request first. That reply replaces the stored token and is used on the actual call. A token with
 * an hour left goes straight to the call.
 */
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using Xunit;

namespace ObleMex.Tests.Core
{
    /// <summary>
    /// [Auth] is woven into the services at build time: the token is refreshed before the call
    /// when it has ten minutes or less left.
    /// </summary>
    public class AuthWeavingTests
    {
        [Fact]
        public async Task ExpiredTokenIsRefreshedBeforeTheCall()
        {
            // Five minutes left falls inside the ten-minute limit, so a refresh is due.
            var settings = CoreServices.SignedIn(ServerDateTime.Now.AddMinutes(5));
            using var http = new HttpTest();
            // Queued replies are used in call order: the first answers the token request, the
            // second the order call.
            http.RespondWith("{\"access_token\":\"fresh\",\"refresh_token\":\"r2\",\"expires_in\":3600}")
                .RespondWith("{\"success\":true,\"overloadAndDeliveryGuides\":\"guide\"}");

            var res = await CoreServices.Get<IOrderService>().GetOrderOverloadAndDeliveryGuideAsync(9);

            Assert.Equal("guide", res.Data);
            Assert.Equal(2, http.CallLog.Count);
            Assert.EndsWith("/oauth/token", http.CallLog[0].Request.Url.Path);
            http.ShouldHaveCalled("*/orders/9/overload-and-delivery-guide").WithOAuthBearerToken("fresh");
            // The refreshed token stays in the user settings, not only on this one request.
            Assert.Equal("fresh", settings.Token.AccessToken);
        }

        [Fact]
        public async Task ValidTokenIsNotRefreshed()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"overloadAndDeliveryGuides\":\"guide\"}");

            await CoreServices.Get<IOrderService>().GetOrderOverloadAndDeliveryGuideAsync(9);

            http.ShouldNotHaveCalled("*/oauth/token");
            http.ShouldHaveCalled("*/orders/9/overload-and-delivery-guide").WithOAuthBearerToken("access");
        }
    }
}
