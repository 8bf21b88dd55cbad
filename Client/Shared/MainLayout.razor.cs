/*
 * Top-level layout that loads the saved theme, hosts the MudBlazor theme, dialog, snackbar and
 * popover providers, and shows each page either inside a centred card when the user is not
 * authorized or inside MainBody when they are. OnInitializedAsync hooks the HTTP interceptor and
 * reads the current theme; DarkMode flips the stored preference and swaps _currentTheme, and
 * MainBody calls it through a callback so the layout re-renders with the new theme.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Interceptors;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Preferences;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Settings;

namespace GARLELIO.FloatingLicenseServer.Client.Shared
{
    [Authorize]
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Theme passed to MudThemeProvider; it stays null until the awaited preference read in
        /// OnInitializedAsync completes, so the first render can hand the provider a null theme.
        /// </summary>
        private MudTheme _currentTheme;

        [Inject]
        private IAuthenticationManagerStorage _authenticationManagerStorage { get; set; }

        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        [Inject]
        private ILocalStorageService _localStorage { get; set; }

        [Inject]
        private IClientPreferenceManager _clientPreferenceManager { get; set; }

        [Inject]
        private IHttpInterceptorManager _interceptor { get; set; }

        [Inject]
        private HttpClient _httpClient { get; set; }

        [Inject]
        private IDialogService _dialogService { get; set; }

        [Inject]
        private ISnackbar _snackBar { get; set; }

        [Inject]
        private FloatingServerAuthenticationStateProvider _stateProvider { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IAuthenticationManager _authenticationManager { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Runs before the first await, so the interceptor events are registered before the
            // layout first renders.
            _interceptor.RegisterEvent();
            _currentTheme = await _clientPreferenceManager.GetCurrentThemeAsync();
        }

        /// <summary>
        /// Toggles the stored dark-mode flag and maps the returned value to one of the two
        /// GarlelioTheme themes, so true gives DarkTheme and false gives DefaultTheme; the render
        /// that shows the change comes from the EventCallback that invokes this method.
        /// </summary>
        private async Task DarkMode()
        {
            var isDarkMode = await _clientPreferenceManager.ToggleDarkModeAsync();
            _currentTheme = (isDarkMode) ? GarlelioTheme.DarkTheme : GarlelioTheme.DefaultTheme;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudRTLProvider>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(providerContent =>
            {
                providerContent.OpenComponent<MudThemeProvider>(2);
                providerContent.AddAttribute(3, "Theme", _currentTheme);
                providerContent.CloseComponent();
                providerContent.AddMarkupContent(4, "\r\n    ");
                providerContent.OpenComponent<MudDialogProvider>(5);
                providerContent.CloseComponent();
                providerContent.AddMarkupContent(6, "\r\n    ");
                providerContent.OpenComponent<MudSnackbarProvider>(7);
                providerContent.CloseComponent();
                providerContent.AddMarkupContent(8, "\r\n    ");
                // Sequence numbers 29 and 30 appear nowhere else in this method, so each number
                // still marks a single position in the code.
                providerContent.OpenComponent<MudPopoverProvider>(29);
                providerContent.CloseComponent();
                providerContent.AddMarkupContent(30, "\r\n    ");
                // Chooses between the two fragments below from the cascaded authentication state,
                // so the same Body is placed in different surroundings depending on sign-in.
                providerContent.OpenComponent<AuthorizeView>(9);
                providerContent.AddAttribute(10, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => loginContent =>
                {
                    loginContent.OpenComponent<MudContainer>(11);
                    loginContent.AddAttribute(12, "MaxWidth", MaxWidth.Small);
                    loginContent.AddAttribute(13, "Class", "d-flex align-center");
                    // A full viewport height combined with align-center puts the 500px paper card
                    // in the vertical middle of the screen.
                    loginContent.AddAttribute(14, "Style", "height: 100vh;");
                    loginContent.AddAttribute(15, "ChildContent", (RenderFragment)(containerContent =>
                    {
                        containerContent.OpenComponent<MudPaper>(16);
                        containerContent.AddAttribute(17, "Elevation", 25);
                        containerContent.AddAttribute(18, "Class", "pa-8");
                        containerContent.AddAttribute(19, "Style", "width: 500px;");
                        containerContent.AddAttribute(20, "ChildContent", (RenderFragment)(paperContent => paperContent.AddContent(21, Body)));
                        containerContent.CloseComponent();
                    }));
                    loginContent.CloseComponent();
                }));
                providerContent.AddAttribute(22, "Authorized", (RenderFragment<AuthenticationState>)(context => layoutContent =>
                {
                    layoutContent.OpenComponent<MudLayout>(23);
                    layoutContent.AddAttribute(24, "ChildContent", (RenderFragment)(bodyContent =>
                    {
                        bodyContent.OpenComponent<MainBody>(25);
                        // Passing this as the receiver makes Blazor re-render the layout after the
                        // DarkMode task finishes, which is how the new _currentTheme reaches
                        // MudThemeProvider.
                        bodyContent.AddAttribute(26, "OnDarkModeToggle", EventCallback.Factory.Create(this, DarkMode));
                        bodyContent.AddAttribute(27, "ChildContent", (RenderFragment)(mainContent => mainContent.AddContent(28, Body)));
                        bodyContent.CloseComponent();
                    }));
                    layoutContent.CloseComponent();
                }));
                providerContent.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
