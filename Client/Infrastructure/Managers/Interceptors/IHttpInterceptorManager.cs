using System.Threading.Tasks;
using Toolbelt.Blazor.HttpClientInterceptor;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Interceptors
{
    /// <summary>
    /// Keeps every request from the client's HttpClient signed in.
    /// </summary>
    public interface IHttpInterceptorManager
    {
        /// <summary>
        /// Hooks InterceptBeforeHttpAsync to the HttpClient's before-send event; calling it again
        /// does not hook it twice.
        /// </summary>
        void RegisterEvent();

        /// <summary>
        /// Refreshes an expiring access token and sends the current one as Bearer; when the refresh
        /// is refused the tokens are cleared and the login panel shows.
        /// </summary>
        Task InterceptBeforeHttpAsync(object sender, HttpClientInterceptorEventArgs e);
    }
}
