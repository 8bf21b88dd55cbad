// Stand-in for the unavailable Toolbelt.Blazor.HttpClientInterceptor package: only what the client calls.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Toolbelt.Blazor.HttpClientInterceptor
{
    /// <summary>
    /// Raised by HttpClientInterceptorHandler before each request is sent.
    /// </summary>
    public class HttpClientInterceptor
    {
        /// <summary>
        /// Each handler is awaited in turn before the request goes out, so it may change the request.
        /// </summary>
        public event Func<object, HttpClientInterceptorEventArgs, Task> BeforeSendAsync;

        internal async Task InvokeBeforeSendAsync(HttpRequestMessage request)
        {
            if (BeforeSendAsync == null)
            {
                return;
            }
            var args = new HttpClientInterceptorEventArgs(request);
            foreach (Func<object, HttpClientInterceptorEventArgs, Task> handler in BeforeSendAsync.GetInvocationList())
            {
                await handler(this, args);
            }
        }
    }

    /// <summary>
    /// The request about to be sent.
    /// </summary>
    public class HttpClientInterceptorEventArgs : EventArgs
    {
        public HttpClientInterceptorEventArgs(HttpRequestMessage request)
        {
            Request = request;
        }

        public HttpRequestMessage Request { get; }
    }
}
