/*
 * Runs ObleMexCore's services against replies from HttpTest and checks the domain objects that
 * come back. The cases are an agent search, an error reply, merging of payment history and the
 * mapping of an order. Each test signs in first, so calls carry the bearer token and the mapping
 * knows the signed-in partner, which the fee hiding depends on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using TorviVex.Model;
using TorviVex.Model.Order;
using Xunit;

namespace ObleMex.Tests.Core
{
    /// <summary>
    /// ObleMexCore's services as the program joins them, with TorviVexModel's clients calling Flurl's HttpTest.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public async Task AgentSearchMapsReplyIntoDomainAgents()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // The reply uses the DTO's shape, agentNumber and a nested user name, and is expected
            // on the domain agent as Number and Name.
            http.RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"agents\":[{\"id\":7,\"agentNumber\":\"A-7\",\"user\":{\"name\":\"홍길동\"}}]}");

            var res = await CoreServices.Get<IPartnerService>().FindAgentsAsync(new AgentFilter { PartnerId = 1, Page = 1, Size = 20 });

            Assert.True(res.IsSuccess);
            var agent = Assert.Single(res.Data.Items);
            Assert.Equal("A-7", agent.Number);
            Assert.Equal("홍길동", agent.Name);
            // The search is a POST to the v1 find endpoint with the signed-in token.
            http.ShouldHaveCalled("*/api/manager/v1/agents/find").WithVerb(System.Net.Http.HttpMethod.Post).WithOAuthBearerToken("access");
        }

        [Fact]
        public async Task FailedCallCarriesServerErrorCodeAndMessage()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // A 404 with an error body still yields a result rather than an exception. The
            // errorCode string becomes the ErrorCode enum, and displayMessage, not message,
            // becomes the error's text.
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"ORDER_NOT_FOUND\",\"message\":\"m\",\"displayMessage\":\"주문이 없습니다\"}}", 404);

            var res = await CoreServices.Get<IOrderService>().ChangeStatusAsync(3, OrderStatus.CANCELED);

            Assert.False(res.IsSuccess);
            Assert.Equal(ErrorCode.ORDER_NOT_FOUND, res.Error.ErrorCode);
            Assert.Equal("주문이 없습니다", res.Error.Message);
        }

        [Fact]
        public async Task PaymentHistoryKeepsCanceledRecordOverApprovedOne()
        {
            CoreServices.SignedIn();
            using var http = new HttpTest();
            // Two records share id 7, and one record per id is expected, the CANCELED one winning
            // over the APPROVED. So three records become two: the canceled id 7 first, then id 8
            // with 500.
            http.RespondWith("{\"success\":true,\"history\":[" +
                "{\"id\":7,\"paymentStatus\":\"APPROVED\",\"value\":{\"amount\":1000}}," +
                "{\"id\":7,\"paymentStatus\":\"CANCELED\",\"value\":{\"amount\":1000}}," +
                "{\"id\":8,\"paymentStatus\":\"APPROVED\",\"value\":{\"amount\":500}}]}");

            var res = await CoreServices.Get<IOrderService>().GetOrderPayHistoryAppendResultAsync(5);

            var history = res.Data.ToList();
            Assert.Equal(2, history.Count);
            Assert.Equal(PaymentStatus.CANCELED, history[0].PaymentStatus);
            Assert.Equal(500, history[1].Amount);
            // The history is asked for from page 0.
            http.ShouldHaveCalled("*/orders/5/pay-history-append-result*").WithQueryParam("page", 0);
        }

        [Fact]
        public void OrderMapsAndHidesFeesOfOtherPartners()
        {
            CoreServices.SignedIn();
            // MonitoringPartnerId 2 differs from the signed-in partner 1, and no agent is set.
            var dto = new OrderDto
            {
                OrderNumber = "N-1",
                Status = "ASSIGNED",
                ApplicantOrderChannel = null,
                DirectDelivery = true,
                MonitoringPartnerId = 2,
                BaseCharge = new MoneyDto { Amount = 10000 },
                MonitoringFee = new MoneyDto { Amount = 1500 },
                ManagementFee = new MoneyDto { Amount = 500 },
            };

            var order = Mapper.Map<Order>(dto);

            Assert.Equal("N-1", order.Number);
            Assert.Equal(OrderStatus.ASSIGNED, order.Status);
            // DirectDelivery alone decides the display type here, with no applicant order channel
            // given.
            Assert.Equal(DisplayDeliveryType.DirectDelivery, order.DisplayDeliveryType);
            // Partner 1 may not see partner 2's monitoring fee nor, with no agent, the management
            // fee: both come off the base charge.
            Assert.Null(order.MonitoringFee);
            Assert.Null(order.ManagementFee);
            // Both hidden fees leave the base charge: 10000 - 1500 - 500 = 8000.
            Assert.Equal(8000, order.BaseCharge);
        }
    }
}
