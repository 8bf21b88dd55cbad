/*
 * Adds a stored refresh token and its expiry time to the standard Identity user.
 */
using Microsoft.AspNetCore.Identity;
using System;

namespace GARLELIO.FloatingLicenseServer.Infrastructure.Models.Identity
{
    public class User : IdentityUser
    {
        public string RefreshToken { get; set; }

        public DateTime RefreshTokenExpiryTime { get; set; }
    }
}
