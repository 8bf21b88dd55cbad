namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Routes
{
    /// <summary>
    /// Sign-in routes; both start with Get, which the interceptor uses to let them through untouched.
    /// </summary>
    public static class TokenEndpoints
    {
        public const string Get = "api/identity/token";
        public const string Refresh = "api/identity/token/refresh";
    }
}
