/*
 * Returns a token, its refresh token and the token's expiry date.
 */
using System;

namespace GARLELIO.FloatingLicenseServer.Application.Responses.Identity
{
    public class TokenResponse
    {
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        public DateTime TokenExpireDate { get; set; }
    }
}
