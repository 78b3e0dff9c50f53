/*
 * Obtains access tokens by posting form-encoded OAuth grants to oauth/token: a password grant for
 * user credentials, or a refresh-token grant. Both calls return the raw response body as a string.
 */
using System.Threading.Tasks;
using Flurl.Http;
using TorviVex.Api.Interface;
using TorviVex.Client;

namespace TorviVex.Api
{
    public class AuthApi : ApiBase, IAuthApi
    {
        /// <summary>
        /// No access-token getter goes to the base, because these requests produce the token;
        /// neither method sends a bearer header.
        /// </summary>
        public AuthApi(IApiConfig config) : base(new LastMileAuthClient(config.ServerUrl))
        {
        }

        public Task<string> GetTokenAsync(string userId, string password)
        {
            return RestClient.Request("oauth/token").PostUrlEncodedAsync(new
            {
                grant_type = "password",
                username = userId,
                password = password
            }).ReceiveString();
        }

        public Task<string> RefreshTokenAsync(string refreshToken)
        {
            return RestClient.Request("oauth/token").PostUrlEncodedAsync(new
            {
                grant_type = "refresh_token",
                refresh_token = refreshToken
            }).ReceiveString();
        }
    }
}
