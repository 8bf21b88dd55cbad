using System.Threading.Tasks;
using Blazored.LocalStorage;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Constants.Storage;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication
{
    /// <summary>
    /// Keeps the tokens as plain strings under StorageConstants.Local keys.
    /// </summary>
    public class AuthenticationManagerStorage : IAuthenticationManagerStorage
    {
        private readonly ILocalStorageService _localStorage;

        public AuthenticationManagerStorage(ILocalStorageService localStorage)
        {
            _localStorage = localStorage;
        }

        public async Task<string> GetTokenAsync()
        {
            // The value is read as a raw string, not as JSON, so it is the token exactly as the
            // server sent it.
            return await _localStorage.GetItemAsStringAsync(StorageConstants.Local.AuthToken);
        }

        public async Task<string> GetRefreshTokenAsync()
        {
            return await _localStorage.GetItemAsStringAsync(StorageConstants.Local.RefreshToken);
        }

        public async Task SaveTokensAsync(string token, string refreshToken)
        {
            // The access token is written first, then the refresh token, as two separate storage
            // calls.
            await _localStorage.SetItemAsStringAsync(StorageConstants.Local.AuthToken, token);
            await _localStorage.SetItemAsStringAsync(StorageConstants.Local.RefreshToken, refreshToken);
        }

        public async Task ClearTokensAsync()
        {
            // Removing a key that is not present does nothing, so Logout also works when already
            // signed out.
            await _localStorage.RemoveItemAsync(StorageConstants.Local.AuthToken);
            await _localStorage.RemoveItemAsync(StorageConstants.Local.RefreshToken);
        }
    }
}
