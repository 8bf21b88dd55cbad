/*
 * Asynchronously provides dashboard host details and the public IP, each wrapped in a result.
 */
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Responses.Dashboard;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Application.Interfaces.Services
{
    public interface IServerInformationService
    {
        Task<IResult<ServerInformationResponse>> GetServerInformation();

        Task<IResult<string>> GetPublicIP();
    }
}
