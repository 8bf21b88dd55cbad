/*
 * Plain data record for one client: name, machine, hardware and IP strings plus three nullable
 * timestamps.
 */
using System;
using GARLELIO.FloatingLicenseServer.Domain.Contracts;

namespace GARLELIO.FloatingLicenseServer.Domain.Entities
{
    public class ClientUser : IEntity
    {
        public int Id {get;set;}
        /// <summary>
        /// Nullable, so null means no time is recorded; DateTimeOffset keeps each time's UTC
        /// offset.
        /// </summary>
        public DateTimeOffset? LoginTime { get; set; }
        public DateTimeOffset? LastAliveTime { get; set; }
        public DateTimeOffset? LogoutTime { get; set; }
        public string HardwareId { get; set; }
        public string IP { get; set; }
        public string MachineName { get; set; }
        public string Name { get; set; }
    }
}
