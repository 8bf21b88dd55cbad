using System;
using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Application.Responses.License
{
    /// <summary>
    /// Class for storing information about the client
    /// license file
    /// </summary>
    public class ClientLicenseInfoResponse
    {
        /// <summary>
        /// License expire date
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        /// Dictionary with additional information
        /// about the license server
        /// </summary>
        public Dictionary<string, string> ServerLicenseInformation { get; set; }
    }
}
