using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace GARLELIO.FloatingLicenseServer.Server.Controllers
{
    /// <summary>
    /// Seats for desktop clients (no token), and the sessions for the signed-in administrator.
    /// </summary>
    [ApiController]
    [Route("api/clients")]
    public class ClientsController : ControllerBase
    {
        private readonly IClientUserService _clientUserService;

        public ClientsController(IClientUserService clientUserService)
        {
            _clientUserService = clientUserService;
        }

        [HttpPost("activate")]
        public async Task<IActionResult> Activate(ClientUser clientUser)
        {
            return Ok(await _clientUserService.ActivateAsync(clientUser));
        }

        [HttpPost("keep-alive/{hardwareId}")]
        public async Task<IActionResult> KeepAlive(string hardwareId)
        {
            return Ok(await _clientUserService.KeepAliveAsync(hardwareId));
        }

        [HttpPost("deactivate/{hardwareId}")]
        public async Task<IActionResult> Deactivate(string hardwareId)
        {
            return Ok(await _clientUserService.DeactivateAsync(hardwareId));
        }

        [Authorize]
        [HttpGet("active")]
        public async Task<IActionResult> Active()
        {
            return Ok(await _clientUserService.GetActiveClients());
        }

        [Authorize]
        [HttpPost("history")]
        public async Task<IActionResult> History(GetAllConnectionHistoryRequest request)
        {
            return Ok(await _clientUserService.GetAllConnectionHistoryAsync(request));
        }
    }
}
