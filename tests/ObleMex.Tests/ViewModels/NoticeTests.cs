/*
 * Sends notices from two popup view models against a faked HTTP layer, then checks the request,
 * the alert shown and whether the popup closed. Each test signs in through CoreServices and takes
 * the view model from it. It queues a canned Flurl response and runs the send command inside
 * Ui.Run, so the async work the command starts has finished before the assertions read the
 * recorders.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Notices from the header: to the branch's stores and to its agents.
    /// </summary>
    public class NoticeTests
    {
        [Fact]
        public async Task StoreNoticeSendsTheBranchPrefixTitleAndMessage()
        {
            var settings = CoreServices.SignedIn();
            settings.User.Partner.Name = "강남";
            var vm = CoreServices.Get<StoreNoticeViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            vm.InputTitle = "휴무 안내";
            vm.Message = "내일 휴무";

            await Ui.Run(() => vm.SendNoticeCommand.Execute(null));

            // The prefix is built from the partner name set above and the announcement resource.
            // The view model shows prefix plus title, while the request carries the prefix and the
            // title as separate fields.
            var prefix = $"[강남 {Resources.annoucement}] ";
            Assert.Equal(prefix + "휴무 안내", vm.Title);
            http.ShouldHaveCalled("*/api/manager/v1/push-notice/1").WithVerb(HttpMethod.Post)
                .WithRequestJson(new { titlePrefix = prefix, content = "내일 휴무", title = "휴무 안내" });
            Assert.Equal(Resources.notice_is_completed, CoreServices.Alerts.LastMessage);
            // Removed counts calls to the navigation recorder's Remove, so 1 means the popup
            // closed itself once after the success alert.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task AgentNoticeIsSentWithItsTypeAfterConfirmation()
        {
            CoreServices.SignedIn();
            // The alert recorder's Answer is left untouched here, so the confirmation this command
            // asks for takes the recorder's default; the settings delete test sets it to false to
            // refuse.
            var vm = CoreServices.Get<AgentNoticeViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true}");
            // The enum value goes over the wire as its upper-case name, as the request JSON below
            // expects.
            vm.NoticeType = PartnerToAgentNoticeType.Important;
            vm.Message = "폭우 주의";

            await Ui.Run(() => vm.SendNoticeCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/partners/1/agent-notices").WithVerb(HttpMethod.Post)
                .WithRequestJson(new { noticeType = "IMPORTANT", content = "폭우 주의" });
            Assert.Equal(Resources.notice_is_completed, CoreServices.Alerts.LastMessage);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task OperatorDeniedAgentNoticesIsToldSo()
        {
            var settings = CoreServices.SignedIn();
            // Replaces the signed-in user with an operator-type manager whose partner has Id 1.
            settings.User = new UserInfo(ManagerType.OPERATOR, null, new Operator { Partner = new Partner { Id = 1 } }, null);
            var vm = CoreServices.Get<AgentNoticeViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"PERMISSION_DENIED\",\"message\":\"denied\"}}", 403);
            vm.Message = "폭우 주의";

            await Ui.Run(() => vm.SendNoticeCommand.Execute(null));

            // A 403 carrying PERMISSION_DENIED is shown with the operator-specific resource
            // message, not the server's own text.
            Assert.Equal(Resources.agent_notice_operator_unauthorized_error, CoreServices.Alerts.LastMessage);
        }
    }
}
