using System.Collections.Generic;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Application.Interfaces.Repositories
{
    /// <summary>
    /// Stores client seat records and answers the queries for activation and history.
    /// </summary>
    public interface IClientRepository
    {
        /// <summary>
        /// Interface method for adding a new
        /// client user to the database
        /// </summary>
        Task<ClientUser> AddAsync(ClientUser clientUser);

        /// <summary>
        /// Interface method for updating an existing
        /// client user in the database
        /// </summary>
        Task UpdateAsync(ClientUser clientUser);

        /// <summary>
        /// Method for logging out cliend due to inactivity
        /// </summary>
        Task LogoutInactiveClient(int userTimeout);

        /// <summary>
        /// Get number of currently activated clients
        /// </summary>
        Task<int> GetNumberOfActivatedClients();

        /// <summary>
        /// Method for getting the last activated client
        /// </summary>
        Task<ClientUser> GetLastActivatedClient(string hardwareId);

        /// <summary>
        /// Method for getting all active clients
        /// </summary>
        Task<List<ClientUser>> GetActiveClients();

        /// <summary>
        /// Method for getting all connection history
        /// </summary>
        Task<IPaginatedResult<ClientUser>> GetAllConnectionHistoryAsync(GetAllConnectionHistoryRequest request);
    }
}
