/*
 * Drives ClientUserService with a real ClientRepository on in-memory SQLite and a TestClock moved
 * by hand. A single test walks the seats in order: two activations fill the licence and a third is
 * refused. Reactivating a held ID takes no new seat, keep-alive moves LastAliveTime, and
 * deactivation frees a seat. Once UserTimeout passes, an idle seat goes to a new activation. Each
 * step relies on the clock and the rows left by the one before.
 */
using System;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using GARLELIO.FloatingLicenseServer.Application.Responses.License;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Infrastructure.Contexts;
using GARLELIO.FloatingLicenseServer.Infrastructure.Repositories;
using GARLELIO.FloatingLicenseServer.Infrastructure.Services;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GARLELIO.FloatingLicenseServer.Tests.Infrastructure
{
    /// <summary>
    /// The seat rules, behind the licence check: this test's licence manager reports a licence of two seats.
    /// </summary>
    public class ClientUserServiceTests : IDisposable
    {
        /// <summary>
        /// Only GetLicenseStatus answers; any other member throws, so a call to one of them from
        /// the seat logic fails the test.
        /// </summary>
        private class TwoSeatLicense : ILicenseManagerService
        {
            public void ImportLicense(string address) => throw new NotSupportedException();
            public IResult<LicenseStatusResponse> GetLicenseStatus() => Result<LicenseStatusResponse>.Success(new LicenseStatusResponse { IsLicensed = true, MaxNumberOfUsers = 2 });
            public IResult<ClientLicenseInfoResponse> GetClientLicenseInfo() => throw new NotSupportedException();
            public IResult<byte[]> DownloadClientLicense(string serverAddress) => throw new NotSupportedException();
        }

        private readonly SqliteConnection _connection = new SqliteConnection("DataSource=:memory:");
        private readonly FloatingLicenseServerContext _context;
        private readonly TestClock _clock = new TestClock { Now = new DateTimeOffset(2026, 1, 1, 12, 0, 0, TimeSpan.Zero) };
        private readonly ClientUserService _service;

        public ClientUserServiceTests()
        {
            _connection.Open();
            _context = new FloatingLicenseServerContext(new DbContextOptionsBuilder<FloatingLicenseServerContext>().UseSqlite(_connection).Options);
            _context.Database.EnsureCreated();
            // Repository and service share one clock, so moving _clock.Now moves time for both.
            _service = new ClientUserService(new ClientRepository(_context, _clock), new TwoSeatLicense(), _clock);
        }

        public void Dispose()
        {
            _context.Dispose();
            _connection.Dispose();
        }

        /// <summary>
        /// The hardware ID doubles as name and machine name.
        /// </summary>
        private Task<IResultBase> Activate(string hardwareId) => _service.ActivateAsync(new ClientUser { HardwareId = hardwareId, Name = hardwareId, MachineName = hardwareId, IP = "127.0.0.1" });

        [Fact]
        public async Task Seats_AreTakenKeptAliveReleasedAndTimedOut()
        {
            Assert.True((await Activate("A")).Succeeded);
            Assert.True((await Activate("B")).Succeeded);
            var full = await Activate("C");
            Assert.False(full.Succeeded);
            // The seat count in the message matches the licence's MaxNumberOfUsers of 2.
            Assert.Contains("all 2 seats are taken", full.Messages[0]);

            _clock.Now = _clock.Now.AddMinutes(1);
            // A already holds a seat, so activating again succeeds and the active count stays at
            // 2.
            Assert.True((await Activate("A")).Succeeded);
            Assert.Equal(2, (await _service.GetActiveClients()).Data.Count);

            _clock.Now = _clock.Now.AddMinutes(3);
            Assert.True((await _service.KeepAliveAsync("B")).Succeeded);
            // B is expected second in the active list, and its LastAliveTime is the moved clock.
            Assert.Equal(_clock.Now, (await _service.GetActiveClients()).Data[1].LastAliveTime);

            Assert.True((await _service.DeactivateAsync("B")).Succeeded);
            // With B's session closed, both keep-alive and a second deactivation fail.
            Assert.False((await _service.KeepAliveAsync("B")).Succeeded);
            Assert.False((await _service.DeactivateAsync("B")).Succeeded);
            // The seat B freed goes to C.
            Assert.True((await Activate("C")).Succeeded);

            // A's last keep-alive is now past the timeout: its seat goes to D.
            _clock.Now = _clock.Now.AddMilliseconds(ClientUserService.UserTimeout);
            // C activated exactly UserTimeout ago and is still expected active, so a session is
            // dropped only once its age exceeds the timeout.
            Assert.True((await Activate("D")).Succeeded);
            var active = (await _service.GetActiveClients()).Data;
            // The remaining sessions are listed in activation order, C before D.
            Assert.Equal(new[] { "C", "D" }, new[] { active[0].HardwareId, active[1].HardwareId });
        }
    }
}
