using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication
{
    /// <summary>
    /// Signs the user in and out and keeps the access token fresh.
    /// </summary>
    public interface IAuthenticationManager
    {
        /// <summary>
        /// Stores the tokens on success; the result's messages say why a sign-in failed.
        /// </summary>
        Task<IResultBase> Login(TokenRequest model);

        /// <summary>
        /// Clears the tokens, so the login panel shows.
        /// </summary>
        Task Logout();

        /// <summary>
        /// The access token to send: refreshed first when it expires within a minute, null when
        /// signed out. Throws when the server refuses the refresh.
        /// </summary>
        Task<string> TryRefreshToken();
    }
}
