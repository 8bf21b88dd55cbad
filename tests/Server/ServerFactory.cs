/*
 * Hosts the real server in process on a fresh temporary folder that holds its SQLite database and
 * licence folder, and hands out clients signed in as the seeded administrator. ConfigureWebHost
 * points the connection string and licence directory at this folder and the public-IP address at
 * an unused loopback port. Dispose stops the host before deleting the folder.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;
using GARLELIO.FloatingLicenseServer.Application.Responses.Identity;
using GARLELIO.FloatingLicenseServer.Infrastructure.Services;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace GARLELIO.FloatingLicenseServer.Tests.Server
{
    /// <summary>
    /// The server host as Program joins it, on its own SQLite file and licence folder.
    /// </summary>
    public class ServerFactory : WebApplicationFactory<GARLELIO.FloatingLicenseServer.Server.Program>
    {
        /// <summary>
        /// Created once per factory with an "fls-" prefix, so each test class gets its own database
        /// file and licence folder.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("fls-").FullName;

        public string LicenseFolder => Path.Combine(Folder, "Licenses");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            Directory.CreateDirectory(LicenseFolder);
            // Pooling=False keeps no SQLite connection pooled open after use, so the database file
            // can be deleted at disposal.
            builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={Path.Combine(Folder, "test.db")};Pooling=False");
            builder.UseSetting("AppConfiguration:LicenseFileDirectory", LicenseFolder);
            // Nothing listens on this loopback port.
            builder.UseSetting("AppConfiguration:PublicIpAPI", "http://127.0.0.1:9/");
        }

        public async Task<HttpClient> CreateAdminClientAsync()
        {
            var client = CreateClient();
            var login = await client.PostAsJsonAsync("api/identity/token", new TokenRequest { Email = DatabaseSeeder.AdministratorEmail, Password = DatabaseSeeder.AdministratorPassword });
            var token = (await login.Content.ReadFromJsonAsync<Result<TokenResponse>>()).Data.Token;
            // The token becomes the default Authorization header, so every later request on this
            // client is authenticated.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        protected override void Dispose(bool disposing)
        {
            // The host is disposed first so that it lets go of the database file before the folder
            // is deleted.
            base.Dispose(disposing);
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
