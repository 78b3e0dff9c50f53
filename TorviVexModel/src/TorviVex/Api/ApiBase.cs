using System;
using TorviVex.Client;

namespace TorviVex.Api
{
    /// <summary>
    /// Base of the API classes: holds the client and the token getter.
    /// </summary>
    public abstract class ApiBase
    {
        private readonly Func<string> _tokenProvider;

        protected ApiBase(ClientBase client) : this(client, null)
        {
        }

        protected ApiBase(ClientBase client, Func<string> tokenProvider)
        {
            RestClient = client;
            _tokenProvider = tokenProvider;
        }

        protected ClientBase RestClient { get; }

        /// <summary>
        /// Asks the token getter on every call; null when there is none.
        /// </summary>
        protected string GetToken() => _tokenProvider?.Invoke();
    }
}
