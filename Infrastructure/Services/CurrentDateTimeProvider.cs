using System;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;

namespace GARLELIO.FloatingLicenseServer.Infrastructure.Services
{
    /// <summary>
    /// The current time in UTC.
    /// </summary>
    public class CurrentDateTimeProvider : ICurrentDateTimeProvider
    {
        public DateTimeOffset Now => DateTimeOffset.UtcNow;
    }
}
