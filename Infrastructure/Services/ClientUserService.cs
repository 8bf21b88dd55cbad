using System.Collections.Generic;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Repositories;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Infrastructure.Services
{
    /// <summary>
    /// Hands out the licence's seats; idle sessions are logged out before seats are counted or listed.
    /// </summary>
    public class ClientUserService : IClientUserService
    {
        /// <summary>
        /// A session without a keep-alive for this many milliseconds is logged out.
        /// </summary>
        public const int UserTimeout = 5 * 60 * 1000;

        private readonly IClientRepository _clientRepository;
        private readonly ILicenseManagerService _licenseManagerService;
        private readonly ICurrentDateTimeProvider _currentDateTimeProvider;

        public ClientUserService(IClientRepository clientRepository, ILicenseManagerService licenseManagerService, ICurrentDateTimeProvider currentDateTimeProvider)
        {
            _clientRepository = clientRepository;
            _licenseManagerService = licenseManagerService;
            _currentDateTimeProvider = currentDateTimeProvider;
        }

        public async Task<IResultBase> ActivateAsync(ClientUser clientUser)
        {
            var license = _licenseManagerService.GetLicenseStatus().Data;
            if (!license.IsLicensed)
            {
                return Result.Fail($"Activation refused: the server has no valid licence. {license.Status}");
            }
            await _clientRepository.LogoutInactiveClient(UserTimeout);
            var session = await _clientRepository.GetLastActivatedClient(clientUser.HardwareId);
            if (session != null)
            {
                session.LastAliveTime = _currentDateTimeProvider.Now;
                await _clientRepository.UpdateAsync(session);
                return Result.Success("This machine already holds a seat.");
            }
            if (await _clientRepository.GetNumberOfActivatedClients() >= license.MaxNumberOfUsers)
            {
                return Result.Fail($"Activation refused: all {license.MaxNumberOfUsers} seats are taken.");
            }
            clientUser.Id = 0;
            clientUser.LoginTime = clientUser.LastAliveTime = _currentDateTimeProvider.Now;
            clientUser.LogoutTime = null;
            await _clientRepository.AddAsync(clientUser);
            return Result.Success("Activated.");
        }

        public async Task<IResultBase> KeepAliveAsync(string clientHardwareId)
        {
            var session = await _clientRepository.GetLastActivatedClient(clientHardwareId);
            if (session == null)
            {
                return Result.Fail($"Machine {clientHardwareId} has no open session.");
            }
            session.LastAliveTime = _currentDateTimeProvider.Now;
            await _clientRepository.UpdateAsync(session);
            return Result.Success("Kept alive.");
        }

        public async Task<IResultBase> DeactivateAsync(string clientHardwareId)
        {
            var session = await _clientRepository.GetLastActivatedClient(clientHardwareId);
            if (session == null)
            {
                return Result.Fail($"Machine {clientHardwareId} has no open session.");
            }
            session.LogoutTime = _currentDateTimeProvider.Now;
            await _clientRepository.UpdateAsync(session);
            return Result.Success("Deactivated.");
        }

        public async Task<IPaginatedResult<ClientUser>> GetAllConnectionHistoryAsync(GetAllConnectionHistoryRequest request)
        {
            await _clientRepository.LogoutInactiveClient(UserTimeout);
            return await _clientRepository.GetAllConnectionHistoryAsync(request);
        }

        public async Task<IResult<IList<ClientUser>>> GetActiveClients()
        {
            await _clientRepository.LogoutInactiveClient(UserTimeout);
            return Result<IList<ClientUser>>.Success(await _clientRepository.GetActiveClients());
        }
    }
}
