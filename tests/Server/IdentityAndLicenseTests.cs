/*
 * Checks sign-in, token refresh and the licence routes of the in-process server against the
 * administrator that DatabaseSeeder provides. The factory is shared by the class, so the import
 * test clears the licence folder and imports again before it ends. That leaves later tests with
 * the unlicensed server the status test expects. Replies are read through the Result wrapper, and
 * failures are checked by Succeeded and Messages rather than by status code, except where a
 * missing token must give 401.
 */
using System.IO;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;
using GARLELIO.FloatingLicenseServer.Application.Responses.Identity;
using GARLELIO.FloatingLicenseServer.Application.Responses.License;
using GARLELIO.FloatingLicenseServer.Infrastructure.Services;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;
using Xunit;

namespace GARLELIO.FloatingLicenseServer.Tests.Server
{
    public class IdentityAndLicenseTests : IClassFixture<ServerFactory>
    {
        private readonly ServerFactory _factory;

        public IdentityAndLicenseTests(ServerFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task SignIn_IssuesTokens_RefusesBadCredentials_AndRefreshes()
        {
            var client = _factory.CreateClient();
            // Posts a body and reads the reply as Result<TokenResponse>, so failed sign-ins are
            // checked on the same shape as successful ones.
            async Task<Result<TokenResponse>> Post(string route, object body) =>
                await (await client.PostAsJsonAsync(route, body)).Content.ReadFromJsonAsync<Result<TokenResponse>>();

            var login = await Post("api/identity/token", new TokenRequest { Email = DatabaseSeeder.AdministratorEmail, Password = DatabaseSeeder.AdministratorPassword });
            Assert.True(login.Succeeded);
            Assert.NotEmpty(login.Data.RefreshToken);

            // Wrong password, unknown email and empty email must each come back unsuccessful, with
            // at least one message and no token data.
            foreach (var bad in new[] { new TokenRequest { Email = DatabaseSeeder.AdministratorEmail, Password = "wrong" }, new TokenRequest { Email = "nobody@x.local", Password = "Admin123!" }, new TokenRequest { Email = "", Password = "x" } })
            {
                var refused = await Post("api/identity/token", bad);
                Assert.False(refused.Succeeded);
                Assert.NotEmpty(refused.Messages);
                Assert.Null(refused.Data);
            }

            // Refreshing with the issued pair must return a different refresh token. A made-up
            // refresh token paired with the newer access token must be refused.
            var refreshed = await Post("api/identity/token/refresh", new RefreshTokenRequest { Token = login.Data.Token, RefreshToken = login.Data.RefreshToken });
            Assert.True(refreshed.Succeeded);
            Assert.NotEqual(login.Data.RefreshToken, refreshed.Data.RefreshToken);
            var forged = await Post("api/identity/token/refresh", new RefreshTokenRequest { Token = refreshed.Data.Token, RefreshToken = "forged" });
            Assert.False(forged.Succeeded);
        }

        [Fact]
        public async Task LicenseRoutes_NeedToken_AndReportTheUnlicensedStatus()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().GetAsync("api/license/status")).StatusCode);

            var client = await _factory.CreateAdminClientAsync();
            var first = await client.GetFromJsonAsync<Result<LicenseStatusResponse>>("api/license/status");
            // Reading the status twice shows the reported hardware id stays the same from one call
            // to the next.
            var second = await client.GetFromJsonAsync<Result<LicenseStatusResponse>>("api/license/status");
            Assert.False(first.Data.IsLicensed);
            Assert.Contains("No licence file", first.Data.Status);
            Assert.NotEmpty(first.Data.HardwareId);
            Assert.Equal(first.Data.HardwareId, second.Data.HardwareId);

            // With no licence loaded, both the client licence info and the client licence download
            // must fail.
            var info = await client.GetFromJsonAsync<Result<ClientLicenseInfoResponse>>("api/license/client-info");
            var download = await client.GetFromJsonAsync<Result<byte[]>>("api/license/client-license?serverAddress=127.0.0.1");
            Assert.False(info.Succeeded);
            Assert.Equal("No licence is loaded.", Assert.Single(download.Messages));
        }

        [Fact]
        public async Task Import_OfAFileThatIsNoLicence_LeavesTheServerUnlicensed()
        {
            var client = await _factory.CreateAdminClientAsync();
            var file = Path.Combine(_factory.LicenseFolder, "license.lic");
            // The import route takes no body and reads license.lic from the configured licence
            // folder, here filled with text that is no licence.
            File.WriteAllText(file, "this is no licence");
            try
            {
                var import = await (await client.PostAsync("api/license/import", null)).Content.ReadFromJsonAsync<Result<LicenseStatusResponse>>();
                Assert.False(import.Data.IsLicensed);
                Assert.Equal("license.lic is not a valid licence for this product.", Assert.Single(import.Messages));
            }
            finally
            {
                // Deleting the file and importing again returns the shared server to its
                // unlicensed state for the other tests.
                File.Delete(file);
                await client.PostAsync("api/license/import", null);
            }
        }
    }
}
