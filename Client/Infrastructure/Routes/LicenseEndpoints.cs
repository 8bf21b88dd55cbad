namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Routes
{
    /// <summary>
    /// Licence routes of the server.
    /// </summary>
    public static class LicenseEndpoints
    {
        public const string Status = "api/license/status";
        public const string Import = "api/license/import";
    }
}
