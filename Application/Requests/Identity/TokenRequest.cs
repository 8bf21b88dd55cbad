/*
 * Login credentials; data annotation validation requires both email and password.
 */
using System.ComponentModel.DataAnnotations;

namespace GARLELIO.FloatingLicenseServer.Application.Requests.Identity
{
    public class TokenRequest
    {
        [Required]
        public string Email { get; set; }

        [Required]
        public string Password { get; set; }
    }
}
