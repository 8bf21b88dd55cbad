namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Constants.Storage
{
    /// <summary>
    /// Keys of the values the client keeps in the browser's local storage.
    /// </summary>
    public static class StorageConstants
    {
        public static class Local
        {
            public const string AuthToken = "authToken";
            public const string RefreshToken = "refreshToken";
            public const string DarkMode = "darkMode";
        }
    }
}
