using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;
using GARLELIO.FloatingLicenseServer.Application.Responses.Identity;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Extensions;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Routes;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication
{
    /// <summary>
    /// Talks to the server's token routes and tells the authentication state provider when the
    /// user changes.
    /// </summary>
    public class AuthenticationManager : IAuthenticationManager
    {
        private readonly HttpClient _httpClient;
        private readonly IAuthenticationManagerStorage _authenticationManagerStorage;
        private readonly FloatingServerAuthenticationStateProvider _stateProvider;

        public AuthenticationManager(HttpClient httpClient, IAuthenticationManagerStorage authenticationManagerStorage, FloatingServerAuthenticationStateProvider stateProvider)
        {
            _httpClient = httpClient;
            _authenticationManagerStorage = authenticationManagerStorage;
            _stateProvider = stateProvider;
        }

        public async Task<IResultBase> Login(TokenRequest model)
        {
            // Sign-in uses the intercepted HttpClient; the interceptor lets it through because its
            // path contains TokenEndpoints.Get.
            var response = await _httpClient.PostAsJsonAsync(TokenEndpoints.Get, model);
            var result = await response.ToResult<TokenResponse>();
            if (result.Succeeded)
            {
                // The tokens are stored before the change is announced, because the provider reads
                // them back from storage.
                await _authenticationManagerStorage.SaveTokensAsync(result.Data.Token, result.Data.RefreshToken);
                _stateProvider.MarkUserAsChanged();
            }
            return result;
        }

        public async Task Logout()
        {
            // As in Login, storage changes first so the provider sees the cleared state.
            await _authenticationManagerStorage.ClearTokensAsync();
            _stateProvider.MarkUserAsChanged();
        }

        public async Task<string> TryRefreshToken()
        {
            var token = await _authenticationManagerStorage.GetTokenAsync();
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            // exp is read as Unix seconds. A token without exp is sent as it is, and a non-integer
            // exp throws, which the interceptor handles like a refused refresh.
            var exp = FloatingServerAuthenticationStateProvider.GetClaimsFromJwt(token).FirstOrDefault(c => c.Type == "exp");
            // The token is refreshed only when it expires within the next minute, so a request
            // does not reach the server just after expiry.
            if (exp == null || DateTimeOffset.FromUnixTimeSeconds(long.Parse(exp.Value)) > DateTimeOffset.UtcNow.AddMinutes(1))
            {
                return token;
            }
            return await RefreshToken();
        }

        /// <summary>
        /// Trades the stored token pair for a new one and stores it; throws when refused.
        /// </summary>
        private async Task<string> RefreshToken()
        {
            // Both stored tokens are sent, the expired access token together with its refresh
            // token.
            var request = new RefreshTokenRequest
            {
                Token = await _authenticationManagerStorage.GetTokenAsync(),
                RefreshToken = await _authenticationManagerStorage.GetRefreshTokenAsync()
            };
            // This call also passes the interceptor only because the Refresh path starts with Get;
            // otherwise it would call TryRefreshToken again.
            var response = await _httpClient.PostAsJsonAsync(TokenEndpoints.Refresh, request);
            var result = await response.ToResult<TokenResponse>();
            if (!result.Succeeded)
            {
                // The joined messages become the exception text that the interceptor shows in its
                // sign-out snackbar.
                throw new ApplicationException(string.Join(" ", result.Messages));
            }
            // The state provider is not notified here; only Login and Logout call
            // MarkUserAsChanged.
            await _authenticationManagerStorage.SaveTokensAsync(result.Data.Token, result.Data.RefreshToken);
            return result.Data.Token;
        }
    }
}
