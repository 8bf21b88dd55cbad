using MudBlazor;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Settings
{
    /// <summary>
    /// MainLayout passes only Theme to MudThemeProvider, which then uses PaletteLight, so the dark
    /// theme carries its dark colours in its PaletteLight.
    /// </summary>
    public static class GarlelioTheme
    {
        /// <summary>
        /// Only the colours set here differ from MudBlazor's default light palette.
        /// </summary>
        public static MudTheme DefaultTheme { get; } = new MudTheme
        {
            PaletteLight = new PaletteLight
            {
                Primary = "#1565c0",
                AppbarBackground = "#1565c0",
                Background = "#f5f5f5"
            }
        };

        /// <summary>
        /// Every colour the default light palette draws dark has to be overridden here. Text, icons
        /// and lines are translucent white so they read on the dark backgrounds, and a colour left
        /// out falls back to the light default.
        /// </summary>
        public static MudTheme DarkTheme { get; } = new MudTheme
        {
            PaletteLight = new PaletteLight
            {
                Primary = "#64b5f6",
                Black = "#27272f",
                Background = "#32333d",
                BackgroundGray = "#27272f",
                Surface = "#373740",
                AppbarBackground = "#27272f",
                AppbarText = "rgba(255,255,255,0.70)",
                DrawerBackground = "#27272f",
                DrawerText = "rgba(255,255,255,0.50)",
                DrawerIcon = "rgba(255,255,255,0.50)",
                TextPrimary = "rgba(255,255,255,0.70)",
                TextSecondary = "rgba(255,255,255,0.50)",
                TextDisabled = "rgba(255,255,255,0.20)",
                ActionDefault = "#adadb1",
                ActionDisabled = "rgba(255,255,255,0.26)",
                ActionDisabledBackground = "rgba(255,255,255,0.12)",
                Divider = "rgba(255,255,255,0.12)",
                TableLines = "rgba(255,255,255,0.12)",
                LinesDefault = "rgba(255,255,255,0.12)",
                LinesInputs = "rgba(255,255,255,0.30)"
            }
        };
    }
}
