using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Authorization;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Authentication
{
    /// <summary>
    /// The user is signed in while an access token is stored; the claims are read from the token's
    /// payload. An expired token still counts: the interceptor refreshes it or signs the user out.
    /// </summary>
    public class FloatingServerAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly IAuthenticationManagerStorage _authenticationManagerStorage;

        public FloatingServerAuthenticationStateProvider(IAuthenticationManagerStorage authenticationManagerStorage)
        {
            _authenticationManagerStorage = authenticationManagerStorage;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var token = await _authenticationManagerStorage.GetTokenAsync();
            var identity = string.IsNullOrEmpty(token) ? new ClaimsIdentity() : new ClaimsIdentity(GetClaimsFromJwt(token), "jwt");
            return new AuthenticationState(new ClaimsPrincipal(identity));
        }

        /// <summary>
        /// Call after the stored tokens were saved or cleared.
        /// </summary>
        public void MarkUserAsChanged()
        {
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }

        /// <summary>
        /// One claim per payload property; names are kept as sent.
        /// </summary>
        public static IEnumerable<Claim> GetClaimsFromJwt(string jwt)
        {
            var payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var document = JsonDocument.Parse(Convert.FromBase64String(payload));
            var claims = new List<Claim>();
            foreach (var property in document.RootElement.EnumerateObject())
            {
                claims.Add(new Claim(property.Name, property.Value.ToString()));
            }
            return claims;
        }
    }
}
