using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using GARLELIO.FloatingLicenseServer.Infrastructure.Models.Identity;
using Microsoft.AspNetCore.Identity;

namespace GARLELIO.FloatingLicenseServer.Infrastructure.Services
{
    /// <summary>
    /// Creates the administrator account on the first start; its sign-in is stated in the README.
    /// </summary>
    public class DatabaseSeeder : IDatabaseSeeder
    {
        public const string AdministratorEmail = "admin@garlelio.local";
        public const string AdministratorPassword = "Admin123!";

        private readonly UserManager<User> _userManager;

        public DatabaseSeeder(UserManager<User> userManager)
        {
            _userManager = userManager;
        }

        public void Initialize()
        {
            if (_userManager.FindByEmailAsync(AdministratorEmail).Result == null)
            {
                var administrator = new User { UserName = "admin", Email = AdministratorEmail, EmailConfirmed = true };
                _userManager.CreateAsync(administrator, AdministratorPassword).Wait();
            }
        }
    }
}
