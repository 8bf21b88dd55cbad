using System;
using System.Net.Http;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using Toolbelt.Blazor.HttpClientInterceptor;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Dashboard;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Interceptors;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Preferences;

namespace GARLELIO.FloatingLicenseServer.Client.Extensions
{
    /// <summary>
    /// Start-up of the client, called by Program before Build.
    /// </summary>
    public static class WebAssemblyHostBuilderExtensions
    {
        /// <summary>
        /// Mounts App into the host page's element with id app, so the selector must match that
        /// page's markup.
        /// </summary>
        public static WebAssemblyHostBuilder AddRootComponents(this WebAssemblyHostBuilder builder)
        {
            builder.RootComponents.Add<App>("#app");
            return builder;
        }

        public static WebAssemblyHostBuilder AddClientServices(this WebAssemblyHostBuilder builder)
        {
            // The base address is the page's own address, so the relative routes in Routes resolve
            // against the server that served the client.
            builder.Services.AddClientServices(new Uri(builder.HostEnvironment.BaseAddress), new HttpClientHandler());
            return builder;
        }

        /// <summary>
        /// Every service the components inject. The HttpClient calls the server at baseAddress
        /// through the interceptor, then innerHandler (tests pass their own).
        /// </summary>
        public static IServiceCollection AddClientServices(this IServiceCollection services, Uri baseAddress, HttpMessageHandler innerHandler)
        {
            // MudBlazor services include the ISnackbar that HttpInterceptorManager and the pages
            // inject.
            services.AddMudServices();
            services.AddBlazoredLocalStorage();
            services.AddAuthorizationCore();
            services.AddScoped<HttpClientInterceptor>();
            // Scoped, so this HttpClient and the HttpInterceptorManager share one
            // HttpClientInterceptor; its before-send handlers run before innerHandler sends the
            // request.
            services.AddScoped(sp => new HttpClient(new HttpClientInterceptorHandler(sp.GetRequiredService<HttpClientInterceptor>(), innerHandler)) { BaseAddress = baseAddress });
            services.AddScoped<IAuthenticationManagerStorage, AuthenticationManagerStorage>();
            services.AddScoped<FloatingServerAuthenticationStateProvider>();
            // The base type resolves to the same scoped instance, so MarkUserAsChanged notifies
            // the provider that components listen to rather than a second copy.
            services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<FloatingServerAuthenticationStateProvider>());
            services.AddScoped<IAuthenticationManager, AuthenticationManager>();
            services.AddScoped<IHttpInterceptorManager, HttpInterceptorManager>();
            services.AddScoped<IClientPreferenceManager, ClientPreferenceManager>();
            services.AddScoped<IDashboardManager, DashboardManager>();
            return services;
        }
    }
}
