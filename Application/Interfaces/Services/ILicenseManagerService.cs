using System.Linq;
using GARLELIO.FloatingLicenseServer.Application.Responses.License;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Application.Interfaces.Services
{
    public interface ILicenseManagerService
    {
        /// <summary>
        /// Method for loading a license file from disk
        /// </summary>
        void ImportLicense(string address);

        /// <summary>
        /// Get information about the license status
        /// </summary>
        /// <returns>`LicenseStatusResponse` instance with information about the license status</returns>
        IResult<LicenseStatusResponse> GetLicenseStatus();

        /// <summary>
        /// Get license info for the client license file
        /// </summary>
        /// <returns>`ClientLicenseInfoResponse` instance containing information about the license expiry
        /// date and license server information</returns>
        IResult<ClientLicenseInfoResponse> GetClientLicenseInfo();

        /// <summary>
        /// Method for downloading the encrypted client license
        /// file
        /// </summary>
        /// <param name="serverAddress">Server IP address</param>
        IResult<byte[]> DownloadClientLicense(string serverAddress);
    }
}
