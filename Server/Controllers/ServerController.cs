using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace GARLELIO.FloatingLicenseServer.Server.Controllers
{
    /// <summary>
    /// Information about the machine the server runs on.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/server")]
    public class ServerController : ControllerBase
    {
        private readonly IServerInformationService _serverInformationService;

        public ServerController(IServerInformationService serverInformationService)
        {
            _serverInformationService = serverInformationService;
        }

        [HttpGet("info")]
        public async Task<IActionResult> Info()
        {
            return Ok(await _serverInformationService.GetServerInformation());
        }

        [HttpGet("public-ip")]
        public async Task<IActionResult> PublicIp()
        {
            return Ok(await _serverInformationService.GetPublicIP());
        }
    }
}
