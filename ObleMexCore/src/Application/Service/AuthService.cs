/*
 * Gets, renews and drops the access token through the auth API, keeping the current token in the
 * user settings service. Login and both refresh paths pass the raw reply text to one parser, which
 * decides the outcome and stores the token only on success; refreshes read the refresh token from
 * that stored value.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using TorviVex.Api.Interface;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service;

/// <summary>
/// 인증 API 구현
/// </summary>
public class AuthService : IAuthService
{
    private readonly IUserSettingsService _userSettingsService;
    private readonly IAuthApi _authApi;

    public AuthService(IUserSettingsService userSettingsService, IAuthApi authApi)
    {
        _authApi = authApi;
        _userSettingsService = userSettingsService;
    }

    public async Task<IApiResponse> LoginAsync(string userId, string password)
    {
        var result = await _authApi.GetTokenAsync(userId, password);

        return GetResponse(result);
    }

    public async Task<IApiResponse> RefreshTokenAsync()
    {
        var result = await _authApi.RefreshTokenAsync(_userSettingsService.Token.RefreshToken);
        return GetResponse(result);
    }

    public IApiResponse RefreshToken()
    {
        // Same request as the async version, but blocks the caller on Result until the reply
        // arrives.
        var result = _authApi.RefreshTokenAsync(_userSettingsService.Token.RefreshToken).Result;
        return GetResponse(result);
    }
    
    public void Logout()
    {
        _userSettingsService.DeleteToken();
    }


    private IApiResponse GetResponse(string result)
    {
        // A blank or missing reply counts as failure without attempting to parse it.
        if (string.IsNullOrWhiteSpace(result))
            return ApiResponse.Fail;

        var token = JsonConvert.DeserializeObject<Token>(result);
        // A reply without an access token is treated as an error reply and read again to extract
        // its error.
        if (string.IsNullOrEmpty(token.AccessToken))
        {
            var res = JsonConvert.DeserializeObject<TorviVex.Model.BaseResponse>(result);
            return ApiHelper.CreateApiResponse(false, res.Error);
        }

        // Turns the relative lifetime into an absolute time on the server clock, e.g. ExpiresIn
        // 3600 gives one hour after ServerDateTime.Now.
        token.ExpiresAt = ServerDateTime.Now.AddSeconds(token.ExpiresIn);
        _userSettingsService.Token = token;
        return ApiResponse.Success;
    }
}
