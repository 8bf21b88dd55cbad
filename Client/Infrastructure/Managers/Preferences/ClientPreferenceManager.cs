using System.Threading.Tasks;
using Blazored.LocalStorage;
using MudBlazor;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Constants.Storage;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Settings;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Preferences
{
    /// <summary>
    /// Stores dark mode as a bool under StorageConstants.Local.DarkMode; missing means light.
    /// </summary>
    public class ClientPreferenceManager : IClientPreferenceManager
    {
        private readonly ILocalStorageService _localStorage;

        public ClientPreferenceManager(ILocalStorageService localStorage)
        {
            _localStorage = localStorage;
        }

        public async Task<MudTheme> GetCurrentThemeAsync()
        {
            // A missing key reads as false, so the light theme is used.
            var isDarkMode = await _localStorage.GetItemAsync<bool>(StorageConstants.Local.DarkMode);
            // Both themes are shared static instances, so a change to a returned theme affects
            // every caller.
            return isDarkMode ? GarlelioTheme.DarkTheme : GarlelioTheme.DefaultTheme;
        }

        public async Task<bool> ToggleDarkModeAsync()
        {
            // The stored value is read every time, so the toggle flips whatever was saved last;
            // the first toggle stores true.
            var isDarkMode = !await _localStorage.GetItemAsync<bool>(StorageConstants.Local.DarkMode);
            await _localStorage.SetItemAsync(StorageConstants.Local.DarkMode, isDarkMode);
            return isDarkMode;
        }
    }
}
