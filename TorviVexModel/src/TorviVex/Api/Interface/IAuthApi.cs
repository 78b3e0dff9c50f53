/*
 * Contract for getting and refreshing access tokens, each returned as a raw string.
 */
using System.Threading.Tasks;

namespace TorviVex.Api.Interface
{
    public interface IAuthApi
    {
        Task<string> GetTokenAsync(string userId, string password);
        Task<string> RefreshTokenAsync(string refreshToken);
    }
}
