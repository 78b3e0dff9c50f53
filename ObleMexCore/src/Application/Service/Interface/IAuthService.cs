/*
 * Authentication contract: login by user id and password, token refresh in async and blocking
 * forms, and logout.
 */
namespace ObleMex.Core.Application.Service.Interface
{
	using System.Threading.Tasks;
	using Domain.Model;
	using Model.Interface;

	public interface IAuthService
	{
		Task<IApiResponse> LoginAsync(string userId, string password);
		Task<IApiResponse> RefreshTokenAsync();
		IApiResponse RefreshToken();
		void Logout();
	}
}
