using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using GARLELIO.FloatingLicenseServer.Application.Responses.License;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Server.Services
{
    /// <summary>
    /// Holds the server's licence, read from disk with LicenseGenerator and the product's master key.
    /// </summary>
    public class LicenseManagerService : ILicenseManagerService
    {
        private const string MasterKey = "MASTER_KEY_PLACEHOLDER";

        private readonly string _hardwareId = ComputeHardwareId();
        private LicenseGenerator _license;
        private string _licenseFile;
        private string _status = "No licence has been imported.";

        public void ImportLicense(string address)
        {
            _license = null;
            _licenseFile = Directory.Exists(address) ? Directory.GetFiles(address).OrderBy(f => f).FirstOrDefault() : null;
            if (_licenseFile == null)
            {
                _status = $"No licence file in {address}.";
                return;
            }
            try
            {
                LicenseGenerator license = null;
                if (LicenseGenerator.LoadLicenseFromFile(_licenseFile, MasterKey, ref license))
                {
                    _license = license;
                    _status = "Licensed.";
                    return;
                }
            }
            catch (Exception)
            {
            }
            _status = $"{Path.GetFileName(_licenseFile)} is not a valid licence for this product.";
        }

        public IResult<LicenseStatusResponse> GetLicenseStatus()
        {
            var response = new LicenseStatusResponse { HardwareId = _hardwareId, Status = _status };
            if (_license != null)
            {
                response.MaxNumberOfUsers = _license.Number_Of_Instances;
                response.ExpireDate = _license.Expiration_Date_Enabled ? _license.ExpirationDate : null;
                response.Information = Information();
                if (_license.Hardware_Enabled && _license.HardwareID != _hardwareId)
                {
                    response.Status = $"The licence is bound to another machine, not to {_hardwareId}.";
                }
                else if (response.ExpireDate < DateTime.Now)
                {
                    response.Status = $"The licence expired on {response.ExpireDate:d}.";
                }
                else
                {
                    response.IsLicensed = true;
                }
            }
            return Result<LicenseStatusResponse>.Success(response, response.Status);
        }

        public IResult<ClientLicenseInfoResponse> GetClientLicenseInfo()
        {
            if (_license == null)
            {
                return Result<ClientLicenseInfoResponse>.Fail("No licence is loaded.");
            }
            return Result<ClientLicenseInfoResponse>.Success(new ClientLicenseInfoResponse
            {
                ExpireDate = _license.Expiration_Date_Enabled ? _license.ExpirationDate : null,
                ServerLicenseInformation = Information()
            });
        }

        public IResult<byte[]> DownloadClientLicense(string serverAddress)
        {
            if (_license == null)
            {
                return Result<byte[]>.Fail("No licence is loaded.");
            }
            // A copy of the loaded licence that also names the server the clients call.
            LicenseGenerator clientLicense = null;
            LicenseGenerator.LoadLicenseFromFile(_licenseFile, MasterKey, ref clientLicense);
            clientLicense.KeyValueTable["ServerAddress"] = serverAddress;
            return Result<byte[]>.Success(clientLicense.CreateLicenseFile());
        }

        private Dictionary<string, string> Information()
        {
            return _license.KeyValueTable.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value?.ToString());
        }

        /// <summary>
        /// The same on every call on this machine: a hash of its name and network card addresses.
        /// </summary>
        private static string ComputeHardwareId()
        {
            var macs = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .OrderBy(m => m);
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + string.Join(",", macs)));
            return Convert.ToHexString(hash, 0, 10);
        }
    }
}
