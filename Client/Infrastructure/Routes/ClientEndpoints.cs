namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Routes
{
    /// <summary>
    /// Client session routes of the server.
    /// </summary>
    public static class ClientEndpoints
    {
        public const string Active = "api/clients/active";
        public const string History = "api/clients/history";
    }
}
