/*
 * Supplies API clients with the server base URL and an access token.
 */
namespace TorviVex.Api.Interface
{
    public interface IApiConfig
    {
        string ServerUrl { get; }
        string GetAccessToken();
    }
}
