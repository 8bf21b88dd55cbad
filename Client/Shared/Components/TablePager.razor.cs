/*
 * Provides a MudBlazor table pager with fixed English labels, so tables can share one
 * rows-per-page caption and one page-range text; MudTablePager takes its paging state from the
 * MudTable it is placed in.
 */
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Interceptors;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Preferences;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Net.Http;
using Toolbelt.Blazor.HttpClientInterceptor;
using Blazored.LocalStorage;
using MudBlazor;

namespace GARLELIO.FloatingLicenseServer.Client.Shared.Components
{
    [Authorize]
    public class TablePager : ComponentBase
    {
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

        /// <summary>
        /// The pager is built with no child content and only two label parameters set, leaving
        /// page-size options and every other pager setting at MudBlazor's defaults.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTablePager>(0);
            builder.AddAttribute(1, "RowsPerPageString", "Rows Per Page");
            // MudBlazor replaces the placeholders with the current range and the total count; for
            // example, page 2 at 10 rows per page with 25 items reads 11-20 of 25.
            builder.AddAttribute(2, "InfoFormat", "{first_item}-{last_item} of {all_items}");
            builder.CloseComponent();
        }
    }
}
