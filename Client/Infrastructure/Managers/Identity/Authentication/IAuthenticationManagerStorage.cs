using System.Threading.Tasks;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication
{
    /// <summary>
    /// The signed-in user's tokens, kept in the browser's local storage; null when signed out.
    /// </summary>
    public interface IAuthenticationManagerStorage
    {
        Task<string> GetTokenAsync();

        Task<string> GetRefreshTokenAsync();

        Task SaveTokensAsync(string token, string refreshToken);

        Task ClearTokensAsync();
    }
}
