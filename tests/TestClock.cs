using System;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;

namespace GARLELIO.FloatingLicenseServer.Tests
{
    /// <summary>
    /// A clock the test sets.
    /// </summary>
    public class TestClock : ICurrentDateTimeProvider
    {
        public DateTimeOffset Now { get; set; }
    }
}
