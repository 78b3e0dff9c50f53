using Flurl.Http;

namespace TorviVex.Client
{
    /// <summary>
    /// Client of the manager API (/api/manager/...). The default headers are set on every request,
    /// so a later change to Configuration.AppVersion shows up in the next request.
    /// </summary>
    public class LastMileClient : ClientBase
    {
        public LastMileClient(string serverUrl) : base(serverUrl)
        {
            Settings.BeforeCall = call =>
            {
                foreach (var header in Helper.LastmileDefaultHeaders)
                    call.Request.WithHeader(header.Key, header.Value);
            };
        }
    }
}
