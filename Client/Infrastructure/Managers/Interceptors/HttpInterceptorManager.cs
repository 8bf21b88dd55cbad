using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MudBlazor;
using Toolbelt.Blazor.HttpClientInterceptor;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Routes;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Interceptors
{
    /// <summary>
    /// Puts the current access token on every request sent through the scoped HttpClient.
    /// </summary>
    public class HttpInterceptorManager : IHttpInterceptorManager
    {
        private readonly HttpClientInterceptor _interceptor;
        private readonly IAuthenticationManager _authenticationManager;
        private readonly ISnackbar _snackBar;

        public HttpInterceptorManager(HttpClientInterceptor interceptor, IAuthenticationManager authenticationManager, ISnackbar snackBar)
        {
            _interceptor = interceptor;
            _authenticationManager = authenticationManager;
            _snackBar = snackBar;
        }

        public void RegisterEvent()
        {
            // Removing first keeps one subscription however often this runs; removing a handler
            // that is not attached does nothing.
            _interceptor.BeforeSendAsync -= InterceptBeforeHttpAsync;
            _interceptor.BeforeSendAsync += InterceptBeforeHttpAsync;
        }

        public async Task InterceptBeforeHttpAsync(object sender, HttpClientInterceptorEventArgs e)
        {
            // Sign-in and refresh go out as they are, so the refresh below does not recurse.
            if (e.Request.RequestUri.AbsolutePath.Contains(TokenEndpoints.Get))
            {
                return;
            }
            try
            {
                var token = await _authenticationManager.TryRefreshToken();
                // With no stored token the request goes out without an Authorization header.
                if (!string.IsNullOrEmpty(token))
                {
                    e.Request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
            }
            catch (Exception ex)
            {
                // The request still goes out, unsigned, and its 401 shows as a failed result.
                _snackBar.Add($"You are signed out: {ex.Message}", Severity.Error);
                // With the tokens cleared, later requests find no token and do not try to refresh.
                await _authenticationManager.Logout();
            }
        }
    }
}
