// Stand-in for the unavailable Toolbelt.Blazor.HttpClientInterceptor package: only what the client calls.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Toolbelt.Blazor.HttpClientInterceptor
{
    /// <summary>
    /// The HttpClient's handler: raises the interceptor's before-send event, then passes the request on.
    /// </summary>
    public class HttpClientInterceptorHandler : DelegatingHandler
    {
        private readonly HttpClientInterceptor _interceptor;

        public HttpClientInterceptorHandler(HttpClientInterceptor interceptor, HttpMessageHandler innerHandler) : base(innerHandler)
        {
            _interceptor = interceptor;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await _interceptor.InvokeBeforeSendAsync(request);
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
