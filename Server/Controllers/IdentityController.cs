using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services.Identity;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;
using Microsoft.AspNetCore.Mvc;

namespace GARLELIO.FloatingLicenseServer.Server.Controllers
{
    /// <summary>
    /// Sign-in for the admin front end.
    /// </summary>
    [ApiController]
    [Route("api/identity")]
    public class IdentityController : ControllerBase
    {
        private readonly ITokenService _tokenService;

        public IdentityController(ITokenService tokenService)
        {
            _tokenService = tokenService;
        }

        [HttpPost("token")]
        public async Task<IActionResult> Get(TokenRequest model)
        {
            return Ok(await _tokenService.LoginAsync(model));
        }

        [HttpPost("token/refresh")]
        public async Task<IActionResult> Refresh(RefreshTokenRequest model)
        {
            return Ok(await _tokenService.GetRefreshTokenAsync(model));
        }
    }
}
