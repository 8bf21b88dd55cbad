using GARLELIO.FloatingLicenseServer.Application.Configurations;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace GARLELIO.FloatingLicenseServer.Server.Controllers
{
    /// <summary>
    /// The server's licence, for the signed-in administrator.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/license")]
    public class LicenseController : ControllerBase
    {
        private readonly ILicenseManagerService _licenseManager;
        private readonly AppConfiguration _appConfig;

        public LicenseController(ILicenseManagerService licenseManager, IOptions<AppConfiguration> appConfig)
        {
            _licenseManager = licenseManager;
            _appConfig = appConfig.Value;
        }

        [HttpGet("status")]
        public IActionResult Status()
        {
            return Ok(_licenseManager.GetLicenseStatus());
        }

        [HttpGet("client-info")]
        public IActionResult ClientInfo()
        {
            return Ok(_licenseManager.GetClientLicenseInfo());
        }

        [HttpGet("client-license")]
        public IActionResult ClientLicense(string serverAddress)
        {
            return Ok(_licenseManager.DownloadClientLicense(serverAddress));
        }

        /// <summary>
        /// Reads the licence folder again and answers with the new status.
        /// </summary>
        [HttpPost("import")]
        public IActionResult Import()
        {
            _licenseManager.ImportLicense(_appConfig.LicenseFileDirectory);
            return Ok(_licenseManager.GetLicenseStatus());
        }
    }
}
