using System;
using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Application.Responses.License
{
    /// <summary>
    /// License status response class used to determine if
    /// the license is active and valid
    /// </summary>
    public class LicenseStatusResponse
    {
        /// <summary>
        /// Property holding license status information
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Property holding the generated license hardware Id
        /// </summary>
        public string HardwareId { get; set; }

        /// <summary>
        /// Property holding bool information if license is available
        /// </summary>
        public bool IsLicensed { get; set; }

        /// <summary>
        /// Property indicating maximum number of users
        /// for the active license file
        /// </summary>
        public int MaxNumberOfUsers { get; set; }

        /// <summary>
        /// License Expire Date
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        /// Dynamic dictionary field
        /// Used to store custom license information
        /// </summary>
        public Dictionary<string, string> Information { get; set; } = new Dictionary<string, string>();
    }
}
