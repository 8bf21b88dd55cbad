/*
 * Runs the server in process through the shared ServerFactory and checks the client-session and
 * server-information routes over HTTP. Every test in the class shares one factory and so one
 * SQLite file. The history test therefore seeds its own rows and asserts only on the names its
 * search selects. The desktop routes are called without a token. The history and active routes are
 * first called without a token, then with an administrator token.
 */
using System;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Application.Responses.Dashboard;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Infrastructure.Contexts;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GARLELIO.FloatingLicenseServer.Tests.Server
{
    public class ClientsAndServerRoutesTests : IClassFixture<ServerFactory>
    {
        private readonly ServerFactory _factory;

        public ClientsAndServerRoutesTests(ServerFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task DesktopRoutes_NeedNoToken_AndAreRefusedWithoutLicenceOrSession()
        {
            // A plain client carries no bearer token. The factory's licence folder is empty, so
            // activation is refused for lack of a licence, not for lack of a token.
            var client = _factory.CreateClient();
            var activate = await (await client.PostAsJsonAsync("api/clients/activate", new ClientUser { HardwareId = "HW-1", Name = "n" })).Content.ReadFromJsonAsync<Result>();
            Assert.False(activate.Succeeded);
            Assert.Contains("no valid licence", activate.Messages[0]);
            // Both routes look up an open session for HW-1, and they must refuse because the
            // activation above failed.
            foreach (var route in new[] { "api/clients/keep-alive/HW-1", "api/clients/deactivate/HW-1" })
            {
                var refused = await (await client.PostAsync(route, null)).Content.ReadFromJsonAsync<Result>();
                Assert.Equal("Machine HW-1 has no open session.", Assert.Single(refused.Messages));
            }
        }

        [Fact]
        public async Task History_NeedsToken_AndPagesSearchesAndOrdersTheSessions()
        {
            using (var scope = _factory.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<FloatingLicenseServerContext>();
                var start = DateTimeOffset.UtcNow.AddDays(-1);
                // Twelve rows, user0 to user11, log in one minute apart and each has a logout
                // time, which is why the active list below is expected to be empty.
                for (var i = 0; i < 12; i++)
                {
                    context.ClientUsers.Add(new ClientUser { Name = $"user{i}", MachineName = "PC", HardwareId = $"HW{i}", IP = "10.1.1.1", LoginTime = start.AddMinutes(i), LastAliveTime = start.AddMinutes(i), LogoutTime = start.AddMinutes(i + 1) });
                }
                await context.SaveChangesAsync();
            }
            // The search "user1" matches user1, user10 and user11. Ordered by login time
            // descending they come as user11 (start + 11 min), user10 (+10), user1 (+1).
            var request = new GetAllConnectionHistoryRequest(2, 5, "user1", new[] { "LoginTime Descending" });
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().PostAsJsonAsync("api/clients/history", request)).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().GetAsync("api/clients/active")).StatusCode);

            // The same request is sent again with an administrator token. The three matches come
            // back as page 1.
            var client = await _factory.CreateAdminClientAsync();
            var page = await (await client.PostAsJsonAsync("api/clients/history", request)).Content.ReadFromJsonAsync<PaginatedResult<ClientUser>>();
            Assert.Equal(3, page.TotalCount);
            Assert.Equal(1, page.CurrentPage);
            Assert.Equal(new[] { "user11", "user10", "user1" }, page.Data.ConvertAll(c => c.Name));
            Assert.Empty((await client.GetFromJsonAsync<Result<ClientUser[]>>("api/clients/active")).Data);
        }

        [Fact]
        public async Task ServerRoutes_GiveTheMachine_AndAFailedResultWhenThePublicIpServiceIsDown()
        {
            var client = await _factory.CreateAdminClientAsync();
            var info = await client.GetFromJsonAsync<Result<ServerInformationResponse>>("api/server/info");
            Assert.Equal(Environment.MachineName, info.Data.MachineName);
            Assert.Contains("127.0.0.1", info.Data.LocalIps);
            // Nothing listens at the configured public-IP address, so the route returns a failed
            // result naming that address.
            var ip = await client.GetFromJsonAsync<Result<string>>("api/server/public-ip");
            Assert.False(ip.Succeeded);
            Assert.StartsWith("The public IP could not be read from http://127.0.0.1:9/", ip.Messages[0]);
        }
    }
}
