namespace GARLELIO.FloatingLicenseServer.Server
{
    using System.IO;
    using System.Linq;
    using GARLELIO.FloatingLicenseServer.Application.Configurations;
    using GARLELIO.FloatingLicenseServer.Application.Interfaces.Repositories;
    using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
    using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services.Identity;
    using GARLELIO.FloatingLicenseServer.Infrastructure.Contexts;
    using GARLELIO.FloatingLicenseServer.Infrastructure.Models.Identity;
    using GARLELIO.FloatingLicenseServer.Infrastructure.Repositories;
    using GARLELIO.FloatingLicenseServer.Infrastructure.Services;
    using GARLELIO.FloatingLicenseServer.Infrastructure.Services.Identity;
    using GARLELIO.FloatingLicenseServer.Server.Services;
    using GARLELIO.FloatingLicenseServer.Shared.Wrapper;
    using Microsoft.AspNetCore.Authentication.JwtBearer;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Options;

    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            // The admin front end's files come from the client project's build, in every environment.
            builder.WebHost.UseStaticWebAssets();
            var services = builder.Services;
            var appConfiguration = builder.Configuration.GetSection(nameof(AppConfiguration)).Get<AppConfiguration>();

            // A relative licence folder is read from the server's content root.
            services.Configure<AppConfiguration>(builder.Configuration.GetSection(nameof(AppConfiguration)));
            services.PostConfigure<AppConfiguration>(c => c.LicenseFileDirectory = Path.Combine(builder.Environment.ContentRootPath, c.LicenseFileDirectory));
            services.AddDbContext<FloatingLicenseServerContext>(o => o.UseSqlite(builder.Configuration.GetConnectionString("DefaultConnection")));
            services.AddIdentityCore<User>().AddEntityFrameworkStores<FloatingLicenseServerContext>();

            services.AddSingleton<ICurrentDateTimeProvider, CurrentDateTimeProvider>();
            services.AddSingleton<ILicenseManagerService, LicenseManagerService>();
            services.AddScoped<IClientRepository, ClientRepository>();
            services.AddScoped<ITokenService, TokenService>();
            services.AddScoped<IDatabaseSeeder, DatabaseSeeder>();
            services.AddScoped<IClientUserService, ClientUserService>();
            services.AddHttpClient<IServerInformationService, ServerInformationService>();

            services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o => o.TokenValidationParameters = TokenService.SigningParameters(appConfiguration.Secret));
            services.AddAuthorization();
            // A request that misses a required field gets a failed result that names the field.
            services.AddControllers().ConfigureApiBehaviorOptions(o => o.InvalidModelStateResponseFactory = context =>
                new BadRequestObjectResult(new Result { Messages = context.ModelState.Values.SelectMany(v => v.Errors).Select(e => e.ErrorMessage).ToList() }));

            var app = builder.Build();

            using (var scope = app.Services.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<FloatingLicenseServerContext>().Database.EnsureCreated();
                scope.ServiceProvider.GetRequiredService<IDatabaseSeeder>().Initialize();
            }
            app.Services.GetRequiredService<ILicenseManagerService>().ImportLicense(app.Services.GetRequiredService<IOptions<AppConfiguration>>().Value.LicenseFileDirectory);

            app.UseBlazorFrameworkFiles();
            app.UseStaticFiles();
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapControllers();
            app.MapFallbackToFile("index.html");

            app.Run();
        }
    }
}
