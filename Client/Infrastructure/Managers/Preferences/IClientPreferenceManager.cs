using System.Threading.Tasks;
using MudBlazor;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Preferences
{
    /// <summary>
    /// The user's dark-mode choice, kept in local storage so it survives a reload.
    /// </summary>
    public interface IClientPreferenceManager
    {
        /// <summary>
        /// GarlelioTheme.DarkTheme when dark mode is on, else GarlelioTheme.DefaultTheme.
        /// </summary>
        Task<MudTheme> GetCurrentThemeAsync();

        /// <summary>
        /// Switches dark mode, stores the choice and returns the new state: true when now dark.
        /// </summary>
        Task<bool> ToggleDarkModeAsync();
    }
}
