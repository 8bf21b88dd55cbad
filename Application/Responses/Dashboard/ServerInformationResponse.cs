/*
 * Describes the host machine, its local IPs and the user and domain names.
 */
using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Application.Responses.Dashboard
{
    public class ServerInformationResponse
    {
        public string MachineName { get; set; }

        /// <summary>
        /// Starts empty, so entries can be added without a null check.
        /// </summary>
        public List<string> LocalIps { get; set; } = new List<string>();

        public string UserName { get; set; }

        public string UserDomainName { get; set; }
    }
}
