using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Xunit;
using GARLELIO.FloatingLicenseServer.Client.Extensions;
using GARLELIO.FloatingLicenseServer.Client.Shared;

namespace GARLELIO.FloatingLicenseServer.Tests.Client
{
    /// <summary>
    /// The client's real services over bUnit's JS interop (local storage kept in Storage) and a fake
    /// server that records each request and answers Answer(request) as JSON, or the real server.
    /// </summary>
    public abstract class ClientTestContext : BunitContext, IAsyncLifetime
    {
        protected readonly Dictionary<string, string> Storage = new Dictionary<string, string>();
        protected readonly List<HttpRequestMessage> Requests = new List<HttpRequestMessage>();
        protected Func<HttpRequestMessage, object> Answer = request => new { succeeded = true };

        /// <summary>
        /// With a server handler the client calls that server instead of the fake.
        /// </summary>
        protected ClientTestContext(HttpMessageHandler server = null)
        {
            JSInterop.Mode = JSRuntimeMode.Loose;
            JSInterop.AddInvocationHandler(new StorageReader(Storage));
            JSInterop.SetupVoid(i => i.Identifier == "localStorage.setItem" && (Storage[(string)i.Arguments[0]] = (string)i.Arguments[1]) != null).SetVoidResult();
            JSInterop.SetupVoid(i => i.Identifier == "localStorage.removeItem" && (Storage.Remove((string)i.Arguments[0]) || true)).SetVoidResult();
            // bUnit's placeholder would keep AddAuthorizationCore from adding the real service.
            Services.RemoveAll<IAuthorizationService>();
            Services.AddClientServices(new Uri("http://localhost/"), server ?? new FakeServer(this));
        }

        Task IAsyncLifetime.InitializeAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// MudBlazor's popover service can only be disposed asynchronously.
        /// </summary>
        async Task IAsyncLifetime.DisposeAsync()
        {
            await DisposeAsync();
        }

        protected IRenderedComponent<CascadingAuthenticationState> RenderLayout(RenderFragment body)
        {
            return Render<CascadingAuthenticationState>(p => p.AddChildContent<MainLayout>(l => l.Add(x => x.Body, body)));
        }

        /// <summary>
        /// An unsigned token with the claims the server puts in: email, name and exp.
        /// </summary>
        protected static string Jwt(DateTimeOffset expires)
        {
            var payload = $"{{\"email\":\"admin@garlelio.local\",\"name\":\"admin\",\"exp\":{expires.ToUnixTimeSeconds()}}}";
            return "e30." + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload)).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".sig";
        }

        private class StorageReader : JSRuntimeInvocationHandlerBase<string>
        {
            private readonly Dictionary<string, string> _storage;

            public StorageReader(Dictionary<string, string> storage) : base(i => i.Identifier == "localStorage.getItem", false)
            {
                _storage = storage;
            }

            protected override Task<string> HandleAsync(JSRuntimeInvocation invocation)
            {
                base.HandleAsync(invocation);
                return Task.FromResult(_storage.GetValueOrDefault((string)invocation.Arguments[0]));
            }
        }

        private class FakeServer : HttpMessageHandler
        {
            private readonly ClientTestContext _context;

            public FakeServer(ClientTestContext context)
            {
                _context = context;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                _context.Requests.Add(request);
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(_context.Answer(request)) });
            }
        }
    }
}
