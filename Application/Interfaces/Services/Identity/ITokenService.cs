/*
 * Issues token responses asynchronously: one call from email and password, the other from an
 * existing token plus refresh token, each wrapped in a result.
 */
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;
using GARLELIO.FloatingLicenseServer.Application.Responses.Identity;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Application.Interfaces.Services.Identity
{
    public interface ITokenService
    {
        Task<IResult<TokenResponse>> LoginAsync(TokenRequest model);

        Task<IResult<TokenResponse>> GetRefreshTokenAsync(RefreshTokenRequest model);
    }
}
