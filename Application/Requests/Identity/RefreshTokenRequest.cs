/*
 * Pairs an access token with its refresh token; validation requires both.
 */
using System.ComponentModel.DataAnnotations;

namespace GARLELIO.FloatingLicenseServer.Application.Requests.Identity
{
    public class RefreshTokenRequest
    {
        [Required]
        public string Token { get; set; }

        [Required]
        public string RefreshToken { get; set; }
    }
}
