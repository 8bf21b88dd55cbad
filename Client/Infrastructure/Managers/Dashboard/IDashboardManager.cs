using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Application.Responses.License;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Models.Dashboards;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Dashboard
{
    /// <summary>
    /// The server calls behind the Dashboard and Connection History pages.
    /// </summary>
    public interface IDashboardManager
    {
        /// <summary>
        /// Licence status and open sessions, composed for the dashboard.
        /// </summary>
        Task<IResult<DashboardDataResponse>> GetDataAsync();

        Task<IPaginatedResult<ClientUser>> GetConnectionHistoriesAsync(GetAllConnectionHistoryRequest request);

        /// <summary>
        /// Has the server read its licence file again (the Restart Server button).
        /// </summary>
        Task<IResult<LicenseStatusResponse>> ImportLicenseAsync();
    }
}
