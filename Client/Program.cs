/*
 * Entry point of the WebAssembly client: builds the default host, adds root components and client
 * services through extension methods, then runs the host.
 */
namespace GARLELIO.FloatingLicenseServer.Client
{
    using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
    using System.Threading.Tasks;
    using GARLELIO.FloatingLicenseServer.Client.Extensions;

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args)
                                                .AddRootComponents()
                                                .AddClientServices();

            await builder.Build().RunAsync();
        }
    }
}
