using System.Threading.Tasks;
using Flurl.Http;

namespace TorviVex.Client
{
    /// <summary>
    /// Base of the back end's HTTP clients. Configuration's error handler reads the failed
    /// response's body through it. The default headers are set on every request that does not
    /// set its own, so a later change to Configuration.AppVersion shows up in the next request.
    /// </summary>
    public abstract class ClientBase : FlurlClient
    {
        protected ClientBase(string baseUrl) : base(baseUrl)
        {
            Settings.BeforeCall = call =>
            {
                foreach (var header in Helper.LastmileDefaultHeaders)
                    if (!call.Request.Headers.Contains(header.Key))
                        call.Request.WithHeader(header.Key, header.Value);
            };
        }

        /// <summary>
        /// The error response's body as text; null when there is no response.
        /// </summary>
        public async Task<string> GetErrorMessageAsync(IFlurlResponse response)
        {
            if (response == null)
                return null;

            return await response.GetStringAsync().ConfigureAwait(false);
        }
    }
}
