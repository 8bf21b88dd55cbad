/*
 * Exposes the current time, with UTC offset, behind an interface.
 */
using System;

namespace GARLELIO.FloatingLicenseServer.Application.Interfaces.Services
{
    public interface ICurrentDateTimeProvider
    {
        public DateTimeOffset Now { get; }
    }
}
