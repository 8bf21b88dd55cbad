/*
 * Renders a page heading followed by a smaller line of supporting text, both as MudBlazor text
 * blocks filled from the Title and Description parameters, with the render tree built directly in
 * code instead of from markup.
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
    public class HeroTitle : ComponentBase
    {
        /// <summary>
        /// Heading text, shown in the h5 primary-coloured block; it is added as plain text content,
        /// so any markup characters in it are encoded rather than rendered as HTML.
        /// </summary>
        [Parameter]
        public string Title { get; set; }

        /// <summary>
        /// Text for the second block, shown in the surface colour with a larger bottom margin than
        /// the heading; like Title, it is added as encoded text.
        /// </summary>
        [Parameter]
        public string Description { get; set; }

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
        /// Sequence numbers 0 to 11 are fixed literals, one per source position, so Blazor's diff
        /// can match frames between renders; a new frame needs its own new number rather than a
        /// renumbering of the existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h5);
            builder.AddAttribute(2, "Color", Color.Primary);
            builder.AddAttribute(3, "Class", "mb-2");
            // The title goes in through a child-content fragment, whose frames are built in their
            // own builder when MudText renders it, so sequence 5 belongs to that inner tree.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titleContent => titleContent.AddContent(5, Title)));
            builder.CloseComponent();
            // Literal line break between the two components, matching the whitespace that Razor
            // markup would emit.
            builder.AddMarkupContent(6, "\r\n");
            builder.OpenComponent<MudText>(7);
            builder.AddAttribute(8, "Color", Color.Surface);
            builder.AddAttribute(9, "Class", "mb-4");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(descriptionContent => descriptionContent.AddContent(11, Description)));
            builder.CloseComponent();
        }
    }
}
