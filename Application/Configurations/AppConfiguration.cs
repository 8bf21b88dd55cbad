/*
 * Holds three plain string settings: a license file directory, a public-IP API and a secret.
 */
namespace GARLELIO.FloatingLicenseServer.Application.Configurations
{
    public class AppConfiguration
    {
        public string LicenseFileDirectory { get; set; }

        public string PublicIpAPI { get; set; }

        public string Secret { get; set; }
    }
}
