/*
 * Runs ClientRepository on in-memory SQLite with a TestClock fixed at Noon, so login times written
 * as minutes before Noon are deterministic. One test covers connection history: page size,
 * newest-first order, clamping a page past the end, and search over name, machine, hardware ID and
 * IP. The other checks that logging out inactive clients touches only open sessions whose last
 * keep-alive is older than the timeout.
 */
using System;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Infrastructure.Contexts;
using GARLELIO.FloatingLicenseServer.Infrastructure.Repositories;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GARLELIO.FloatingLicenseServer.Tests.Infrastructure
{
    public class ClientRepositoryTests : IDisposable
    {
        private static readonly DateTimeOffset Noon = new DateTimeOffset(2026, 1, 1, 12, 0, 0, TimeSpan.Zero);
        /// <summary>
        /// An in-memory SQLite database lives only while its connection is open. The connection is
        /// opened first and disposed last, so the schema and data last the whole test.
        /// </summary>
        private readonly SqliteConnection _connection = new SqliteConnection("DataSource=:memory:");
        private readonly FloatingLicenseServerContext _context;
        private readonly TestClock _clock = new TestClock { Now = Noon };
        private readonly ClientRepository _repository;

        public ClientRepositoryTests()
        {
            _connection.Open();
            _context = new FloatingLicenseServerContext(new DbContextOptionsBuilder<FloatingLicenseServerContext>().UseSqlite(_connection).Options);
            // Builds the tables from the model directly, without migrations.
            _context.Database.EnsureCreated();
            _repository = new ClientRepository(_context, _clock);
        }

        public void Dispose()
        {
            _context.Dispose();
            _connection.Dispose();
        }

        /// <summary>
        /// A closed session logs out one minute after login, and LastAliveTime equals the login
        /// time.
        /// </summary>
        private Task<ClientUser> Add(string name, int minutesAgo, bool open, string ip = "10.0.0.1")
        {
            var login = Noon.AddMinutes(-minutesAgo);
            return _repository.AddAsync(new ClientUser { Name = name, MachineName = "PC-" + name, HardwareId = "HW-" + name, IP = ip, LoginTime = login, LastAliveTime = login, LogoutTime = open ? null : login.AddMinutes(1) });
        }

        [Fact]
        public async Task ConnectionHistory_SearchesOrdersNewestFirstAndClampsPastTheEnd()
        {
            await Add("anna", 30, false);
            await Add("bob", 20, false, "192.168.1.7");
            await Add("carl", 10, true);
            await Add("dora", 5, true);

            // Page 1 with size 3, no search term, ordered by LoginTime descending.
            var newestFirst = await _repository.GetAllConnectionHistoryAsync(new GetAllConnectionHistoryRequest(1, 3, null, new[] { "LoginTime Descending" }));
            Assert.Equal(new[] { "dora", "carl", "bob" }, newestFirst.Data.ConvertAll(c => c.Name));
            Assert.Equal(4, newestFirst.TotalCount);

            // Page 9 of size 3 over 4 rows is clamped to page 2, which holds only the oldest row,
            // anna. An empty search behaves like none.
            var pastTheEnd = await _repository.GetAllConnectionHistoryAsync(new GetAllConnectionHistoryRequest(9, 3, "", new[] { "LoginTime Descending" }));
            Assert.Equal(2, pastTheEnd.CurrentPage);
            Assert.Equal(4, pastTheEnd.TotalCount);
            Assert.Equal("anna", Assert.Single(pastTheEnd.Data).Name);

            foreach (var term in new[] { "carl", "PC-carl", "HW-carl" })
            {
                // Each term matches exactly one row through a different column.
                var found = await _repository.GetAllConnectionHistoryAsync(new GetAllConnectionHistoryRequest(1, 10, term, null));
                Assert.Equal("carl", Assert.Single(found.Data).Name);
            }
            // A partial IP matches bob's 192.168.1.7.
            var byIp = await _repository.GetAllConnectionHistoryAsync(new GetAllConnectionHistoryRequest(1, 10, "192.168", null));
            Assert.Equal("bob", Assert.Single(byIp.Data).Name);
        }

        [Fact]
        public async Task LogoutInactiveClient_LogsOutOnlyOpenSessionsPastTheTimeout()
        {
            var idle = await Add("idle", 10, true);
            var recent = await Add("recent", 1, true);
            var closed = await Add("closed", 10, false);

            // The timeout is in milliseconds: 5 × 60 × 1000 = 300000, which is five minutes.
            await _repository.LogoutInactiveClient(5 * 60 * 1000);

            // idle was last alive 10 minutes ago, past the five-minute timeout, so its logout is
            // stamped at LastAliveTime plus five minutes rather than at the clock's time.
            Assert.Equal(idle.LastAliveTime.Value.AddMinutes(5), idle.LogoutTime);
            // recent was last alive one minute ago, which is inside the timeout.
            Assert.Null(recent.LogoutTime);
            // An already closed session keeps its original logout time.
            Assert.Equal(closed.LoginTime.Value.AddMinutes(1), closed.LogoutTime);
            Assert.Equal(1, await _repository.GetNumberOfActivatedClients());
            // A logged-out hardware ID has no active session to return.
            Assert.Null(await _repository.GetLastActivatedClient("HW-idle"));
            Assert.Equal(recent.Id, (await _repository.GetLastActivatedClient("HW-recent")).Id);
        }
    }
}
