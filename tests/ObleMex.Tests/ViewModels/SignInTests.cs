using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Sign-in and session (jobs 1-7), from the view models as the container makes them.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public async Task SignInOpensMain()
        {
            CoreServices.SignedIn();
            var vm = CoreServices.Get<LoginViewModel>();
            using var http = new HttpTest();
            http.ForCallsTo("*/oauth/token").RespondWith("{\"access_token\":\"a1\",\"refresh_token\":\"r1\",\"expires_in\":3600}");
            http.ForCallsTo("*/accounts").RespondWith("{\"success\":true,\"managerType\":\"PARTNER\",\"partner\":{\"id\":1}}");
            http.RespondWith("{\"success\":true}");
            vm.UserId = "manager";
            vm.Password = "secret";

            await Ui.Run(() => vm.LoginCommand.Execute(null));

            http.ShouldHaveCalled("*/oauth/token").WithRequestBody("*grant_type=password*");
            http.ShouldHaveCalled("*/api/manager/v1/agreements/login");
            Assert.Contains(CoreServices.Navigation.Opened, o => o.Type == ViewModelType.Main);
        }
    }
}
