/*
 * Tests the operator screens against a faked server. Flurl's HttpTest answers the Flurl calls made
 * while it is alive, and AddressServer answers the address lookup, which goes through WebClient
 * instead. Each test signs in through Screen, opens the list view model or the operator popup as
 * navigation would, runs a command through Ui.Run, and then checks the request that went out and
 * what the screen did; Navigation.Removed counts closed screens. Existing supplies a saved record,
 * so save becomes a PUT rather than a POST. OperatorServer supplies the lookups the popup makes
 * when it opens.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Flurl.Http.Testing;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;
using ObleMex.Core.Presentation.ViewModel.Popup;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Operators: search, add, edit and delete, and the form's address search.
    /// </summary>
    public class ManagementOperatorTests
    {
        /// <summary>
        /// Operator 5 of partner 1, the same partner Screen.SignedIn signs in. The edit, refusal
        /// and delete tests expect its id 5 in the URL.
        /// </summary>
        private static Operator Existing() => new Operator
        {
            Id = 5, OperatorNumber = "OP-5", Partner = new Partner { Id = 1 }, EmploymentStatus = EmploymentStatus.Employed,
            User = new User { UserId = "op005", Name = "김상담" }, Contact = new Contact { PhoneNumber1 = "01012345678" },
            Address = new Address(), JoinedAt = new DateTime(2024, 1, 2),
            BankAccount = new BankAccount { Bank = new Bank { Code = "004" }, AccountNumber = "12345678", AccountHolder = "김상담" },
        };

        /// <summary>
        /// Answers the bank list and the login id check by URL pattern. Calls that match neither
        /// filter get whatever the test adds with an unfiltered RespondWith.
        /// </summary>
        private static HttpTest OperatorServer()
        {
            var http = new HttpTest();
            http.ForCallsTo("*/codes/banks").RespondWith("{\"success\":true,\"banks\":[{\"code\":\"004\",\"name\":\"국민\"}]}");
            http.ForCallsTo("*/check-username").RespondWith("{\"success\":true,\"canUse\":true}");
            return http;
        }

        [Fact]
        public async Task SearchFindsOperatorsOfOwnBranchByLoginId()
        {
            Screen.SignedIn();
            var vm = CoreServices.Get<ManagementOperatorViewModel>();
            using var http = new HttpTest();
            // An unfiltered response, so the find request gets it whatever its URL.
            http.RespondWith("{\"success\":true,\"totalItems\":1,\"totalPages\":1,\"operators\":[{\"id\":5,\"operatorNumber\":\"OP-5\"}]}");
            // Option 1 sends the keyword as the username filter, as the body check below shows.
            vm.SelectedSearchOptionIndex = 1;
            vm.SearchKeyword = "op005";

            await Ui.Run(() => vm.SearchOperatorCommand.Execute(null));

            // partnerId 1 comes from the signed-in partner manager, not from anything set on the
            // view model.
            http.ShouldHaveCalled("*/api/manager/v1/operators/find").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"username\":{\"value\":\"op005\"}*").WithRequestBody("*\"partnerId\":1*");
            Assert.Equal("OP-5", Assert.Single(vm.OperatorList).OperatorNumber);
        }

        [Fact]
        public async Task OperatorSearchShowsOnlyOwnRecord()
        {
            // Signs in as operator 9, so search skips the find endpoint and fetches that one
            // record by id.
            Screen.SignedIn(ManagerType.OPERATOR);
            var vm = CoreServices.Get<ManagementOperatorViewModel>();
            using var http = new HttpTest();
            http.RespondWith("{\"success\":true,\"operator\":{\"id\":9,\"operatorNumber\":\"OP-9\"}}");

            await Ui.Run(() => vm.SearchOperatorCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/operators/9").WithVerb(HttpMethod.Get);
            Assert.Equal("OP-9", Assert.Single(vm.OperatorList).OperatorNumber);
        }

        [Fact]
        public async Task AddingOperatorPostsFormAndClosesPopup()
        {
            Screen.SignedIn();
            using var http = OperatorServer();
            // This is the reply to the create POST. The bank and id-check calls are caught first
            // by OperatorServer's filters.
            http.RespondWith("{\"success\":true,\"operator\":{\"id\":6}}");
            var vm = await Screen.Open<OperatorManagementViewModel>(typeof(ManagementOperatorViewModel));
            var form = vm.Operator;
            form.Name = "김상담";
            form.UserId = "op006";
            // Runs the id check before the rest of the form is filled; OperatorServer reports the
            // id usable.
            await Ui.Run(() => vm.CheckIdCommand.Execute(null));
            form.Password = form.ConfirmPassword = "secret1234";
            form.PhoneNumber1 = "01012345678";
            form.Address = new Address();
            // Picks entry 1 of the bank list that was loaded when the popup opened.
            form.SelectedBank = vm.BankList[1];
            form.AccountNumber = "12345678";
            form.AccountHolder = "김상담";
            form.EmploymentStatus = EmploymentStatus.Employed;
            form.JoinedAt = new DateTime(2024, 1, 2);

            await Ui.Run(() => vm.SaveOperatorCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/operators").WithVerb(HttpMethod.Post)
                .WithRequestBody("*\"username\":\"op006\"*").WithRequestBody("*\"partnerId\":1*");
            // One removal means the popup closed itself after the save succeeded.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task AddressSearchFillsTheFormWithTheChosenRoadAddress()
        {
            Screen.SignedIn();
            using var http = OperatorServer();
            var vm = await Screen.Open<OperatorManagementViewModel>(typeof(ManagementOperatorViewModel));
            // Setting Reply is the first use of AddressServer. That runs its static constructor,
            // so the prefix is registered before the command below sends any request.
            AddressServer.Reply = "{\"searchPoiInfo\":{\"pois\":{\"poi\":[{\"name\":\"강남타워\",\"collectionType\":\"poi\",\"upperAddrName\":\"서울\","
                + "\"middleAddrName\":\"강남구\",\"lowerAddrName\":\"역삼동\",\"firstNo\":\"737\",\"roadName\":\"테헤란로\",\"firstBuildNo\":\"152\",\"noorLat\":\"37.5\",\"noorLon\":\"127.0\"}]}}}";
            // Runs when the command opens the address picker. It drives the picker through search,
            // pick, detail and apply, and the command continues with the applied address once this
            // returns.
            CoreServices.Navigation.Modal = (type, parameters) =>
            {
                Assert.Equal(ViewModelType.SearchAddress, type);
                var search = Screen.Picker<SearchAddressViewModel>(typeof(OperatorManagementViewModel), parameters);
                search.SearchKeyword = "테헤란로 152";
                Ui.Run(() => search.SearchAddressCommand.Execute(null)).GetAwaiter().GetResult();
                search.SelectedAddress = search.Addresses.Single();
                search.DetailAddress = "3층";
                search.ApplyCommand.Execute(null);
            };

            // Not awaited: the modal callback above runs to completion inside this call, so the
            // assertions below already see the applied address.
            vm.SearchAddressCommand.Execute(null);

            // The appKey header and searchKeyword query that AddressServer recorded from the
            // picker's request.
            Assert.Equal(("test-appkey", "테헤란로 152"), AddressServer.Asked);
            var address = vm.Operator.Address;
            Assert.Equal(("테헤란로", 37.5), (address.RoadName, address.LatLng.Latitude));
            // The road address is built from the upper and middle area, road name and building
            // number 152, the place name in parentheses, then the name and the detail. The base
            // address uses the lower area and lot number 737 in their place.
            Assert.Equal("서울특별시 강남구 테헤란로 152 (강남타워) 강남타워 3층", address.RoadAddress);
            Assert.Equal("서울특별시 강남구 역삼동 737 강남타워 3층", address.BaseAddress);
            // Applying the address closes exactly one screen.
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task EditingOperatorPutsChangesAndClosesPopup()
        {
            Screen.SignedIn();
            using var http = OperatorServer();
            // Existing has id 5, so the save goes out as a PUT to that id, with the name wrapped
            // in a value object.
            http.RespondWith("{\"success\":true,\"operator\":{\"id\":5}}");
            var vm = await Screen.Open<OperatorManagementViewModel>(typeof(ManagementOperatorViewModel), Existing());
            vm.Operator.Name = "김상담2";

            await Ui.Run(() => vm.SaveOperatorCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/operators/5").WithVerb(HttpMethod.Put)
                .WithRequestBody("*\"name\":{\"value\":\"김상담2\"}*");
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task RefusedSaveShowsServerMessageAndKeepsPopupOpen()
        {
            Screen.SignedIn();
            using var http = OperatorServer();
            // Only the PUT to operator 5 fails; the lookups made on opening still match
            // OperatorServer's filters.
            http.ForCallsTo("*/operators/5").WithVerb(HttpMethod.Put)
                .RespondWith("{\"success\":false,\"error\":{\"errorCode\":\"OPERATOR_NOT_FOUND\",\"displayMessage\":\"운영자를 찾을 수 없습니다\"}}", 400);
            var vm = await Screen.Open<OperatorManagementViewModel>(typeof(ManagementOperatorViewModel), Existing());

            await Ui.Run(() => vm.SaveOperatorCommand.Execute(null));

            // The server's displayMessage is shown as sent, and with no removal the popup stays
            // open.
            Assert.Equal("운영자를 찾을 수 없습니다", CoreServices.Alerts.LastMessage);
            Assert.Equal(0, CoreServices.Navigation.Removed);
        }

        [Fact]
        public async Task DeletingOperatorSendsDeleteAndClosesPopup()
        {
            Screen.SignedIn();
            using var http = OperatorServer();
            http.RespondWith("{\"success\":true}");
            var vm = await Screen.Open<OperatorManagementViewModel>(typeof(ManagementOperatorViewModel), Existing());

            await Ui.Run(() => vm.DeleteOperatorCommand.Execute(null));

            http.ShouldHaveCalled("*/api/manager/v1/operators/5").WithVerb(HttpMethod.Delete);
            Assert.Equal(1, CoreServices.Navigation.Removed);
        }
    }

    /// <summary>
    /// The address service in-process: WebClient makes its requests through WebRequest.Create, so a
    /// prefix registered for the service's fixed address turns them, before any network use, to a
    /// listener on this machine (an HttpWebRequest, as Mono's WebClient sends its headers on no other).
    /// </summary>
    internal sealed class AddressServer : IWebRequestCreate
    {
        /// <summary>
        /// Picked once, when the class initialises, and shared by the listener and every redirected
        /// request.
        /// </summary>
        private static readonly int Port = FreePort();
        private static readonly HttpListener Listener = new();

        /// <summary>
        /// The JSON sent back for every request. Serve reads it at reply time, so it must be set
        /// before the request is made.
        /// </summary>
        public static string Reply { get; set; }
        /// <summary>
        /// The header and query of the latest request, overwritten on each one.
        /// </summary>
        public static (string AppKey, string Keyword) Asked { get; private set; }

        /// <summary>
        /// Runs once, on first use of any static member. The listener is started and Serve is
        /// running before the prefix is registered, so no request is redirected to a port nobody
        /// accepts on.
        /// </summary>
        static AddressServer()
        {
            Listener.Prefixes.Add($"http://localhost:{Port}/");
            Listener.Start();
            Task.Run(Serve);
            WebRequest.RegisterPrefix(InfraVariables.SkApiPoiUrl, new AddressServer());
        }

        /// <summary>
        /// Keeps the path and query and swaps only scheme, host and port, so the recorded
        /// searchKeyword is the one the client sent.
        /// </summary>
        public WebRequest Create(Uri uri) => WebRequest.CreateHttp($"http://localhost:{Port}{uri.PathAndQuery}");

        /// <summary>
        /// Answers one request at a time for the life of the test process. Asked is set before the
        /// body is written, so it is in place by the time the client has its reply.
        /// </summary>
        private static async Task Serve()
        {
            while (true)
            {
                var context = await Listener.GetContextAsync();
                Asked = (context.Request.Headers["appKey"], context.Request.QueryString["searchKeyword"]);
                var body = Encoding.UTF8.GetBytes(Reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Binding port 0 lets the system pick an unused loopback port. The probe is stopped at
        /// once so the HttpListener can take that port.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
