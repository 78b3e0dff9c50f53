using Flurl.Http;

namespace TorviVex.Client
{
    /// <summary>
    /// Client of the token endpoint (oauth/token), with the same default headers as LastMileClient.
    /// </summary>
    public class LastMileAuthClient : ClientBase
    {
        public LastMileAuthClient(string serverUrl) : base(serverUrl)
        {
            Settings.BeforeCall = call =>
            {
                foreach (var header in Helper.LastmileDefaultHeaders)
                    call.Request.WithHeader(header.Key, header.Value);
            };
        }
    }
}
