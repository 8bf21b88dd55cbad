using System.Collections.Generic;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Application.Interfaces.Services
{
    /// <summary>
    /// Seat lifecycle for clients: activation, keep-alive and release.
    /// </summary>
    public interface IClientUserService
    {
        /// <summary>
        /// Activate a client machine
        /// </summary>
        /// <param name="clientUser">ClientUser object</param>
        /// <returns>IResultBase success or failure as well as corresponding message</returns>
        Task<IResultBase> ActivateAsync(ClientUser clientUser);

        /// <summary>
        /// Keep alive method for refreshing the clients
        /// last activate time property
        /// </summary>
        /// <param name="clientHardwareId">Client hardware Id</param>
        /// <returns>IResultBase success or failure as well as corresponding message</returns>
        Task<IResultBase> KeepAliveAsync(string clientHardwareId);

        /// <summary>
        /// Deactivate a client. This allows a client to deactivate and release
        /// its license instead of waiting for the inactivity timeout to free up the license
        /// </summary>
        Task<IResultBase> DeactivateAsync(string clientHardwareId);

        /// <summary>
        /// Get all client connection history by page
        /// </summary>
        Task<IPaginatedResult<ClientUser>> GetAllConnectionHistoryAsync(GetAllConnectionHistoryRequest request);

        /// <summary>
        /// Method for getting all active clients
        /// </summary>
        Task<IResult<IList<ClientUser>>> GetActiveClients();
    }
}
