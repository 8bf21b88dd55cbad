/*
 * Keeps client sessions (ClientUser rows) in the Entity Framework context: it adds and updates
 * them, closes stale ones, counts and lists open ones, and pages through connection history. A row
 * whose LogoutTime is null counts as a still-active session in every query here. Each write method
 * saves its changes before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Extensions;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Repositories;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Infrastructure.Contexts;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;
using Microsoft.EntityFrameworkCore;

namespace GARLELIO.FloatingLicenseServer.Infrastructure.Repositories
{
    public class ClientRepository : IClientRepository
    {
        /// <summary>
        /// Bound to the context's ClientUsers set in the constructor, so every query built on it
        /// runs against the database when awaited.
        /// </summary>
        private readonly IQueryable<ClientUser> _clientUsersEntities;
        private readonly FloatingLicenseServerContext _context;
        private readonly ICurrentDateTimeProvider _currentDateTimeProvider;

        public ClientRepository(FloatingLicenseServerContext context, ICurrentDateTimeProvider currentDateTimeProvider)
        {
            _context = context;
            _clientUsersEntities = _context.ClientUsers;
            _currentDateTimeProvider = currentDateTimeProvider;
        }

        public async Task<ClientUser> AddAsync(ClientUser entity)
        {
            _context.Set<ClientUser>().Add(entity);
            await _context.SaveChangesAsync();
            return entity;
        }

        public async Task UpdateAsync(ClientUser entity)
        {
            // Marking the entity Modified makes SaveChanges write all its columns, even if the
            // context was not yet tracking it.
            _context.Entry(entity).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task LogoutInactiveClient(int userTimeout)
        {
            // With userTimeout 30000 and Now at 12:00:30, the cutoff is 12:00:00, so open sessions
            // last seen before then are closed.
            var timeoutDate = _currentDateTimeProvider.Now.Subtract(TimeSpan.FromMilliseconds(userTimeout));
            var zombieUsers = await _clientUsersEntities.Where(c => c.LogoutTime == null && c.LastAliveTime < timeoutDate).ToListAsync();
            if (zombieUsers.Any())
            {
                zombieUsers.ForEach(c =>
                {
                    // Logout is dated at last alive time plus the timeout, not at the current
                    // time; a null LastAliveTime leaves LogoutTime null.
                    c.LogoutTime = c.LastAliveTime?.AddMilliseconds(userTimeout);
                });
                // All the stale sessions are saved in one call.
                await _context.SaveChangesAsync();
            }
        }

        public Task<int> GetNumberOfActivatedClients()
        {
            return _clientUsersEntities.CountAsync(c => c.LogoutTime == null);
        }

        public Task<ClientUser> GetLastActivatedClient(string hardwareId)
        {
            // Ordering by Id lets LastOrDefault return the open session with the highest Id for
            // this hardware, or null if there is none.
            return _clientUsersEntities.OrderBy(c => c.Id).LastOrDefaultAsync(c => c.HardwareId == hardwareId && c.LogoutTime == null);
        }

        public Task<List<ClientUser>> GetActiveClients()
        {
            return _clientUsersEntities.Where(c => c.LogoutTime == null).ToListAsync();
        }

        public async Task<IPaginatedResult<ClientUser>> GetAllConnectionHistoryAsync(GetAllConnectionHistoryRequest request)
        {
            // A null or empty search string keeps every row; otherwise a row matches when any of
            // the four columns contains the text.
            var query = _clientUsersEntities.Where(p => string.IsNullOrEmpty(request.SearchString) || (p.Name.Contains(request.SearchString) || p.MachineName.Contains(request.SearchString) || p.HardwareId.Contains(request.SearchString) || p.IP.Contains(request.SearchString)));
            if (request.OrderBy?.Any() != true)
            {
                return await query.ToPaginatedListAsync(request.PageNumber, request.PageSize);
            }
            else
            {
                // The OrderBy entries become one Dynamic LINQ ordering string, for example ["Name
                // desc","IP"] becomes "Name desc,IP".
                var ordering = string.Join(",", request.OrderBy);
                return await query.OrderBy(ordering).ToPaginatedListAsync(request.PageNumber, request.PageSize);
            }
        }
    }
}
