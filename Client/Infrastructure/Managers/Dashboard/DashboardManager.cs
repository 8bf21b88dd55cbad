using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Application.Responses.License;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Extensions;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Models.Dashboards;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Routes;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Dashboard
{
    public class DashboardManager : IDashboardManager
    {
        /// <summary>
        /// The licence has one seat pool, named as the app bar names the server.
        /// </summary>
        private const string FeatureName = "Concurrent Licence Server";

        private readonly HttpClient _httpClient;

        public DashboardManager(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<IResult<DashboardDataResponse>> GetDataAsync()
        {
            // Status is fetched first; when it fails the sessions are never requested and only its
            // messages are returned.
            var status = await (await _httpClient.GetAsync(LicenseEndpoints.Status)).ToResult<LicenseStatusResponse>();
            if (!status.Succeeded)
            {
                return new Result<DashboardDataResponse> { Messages = status.Messages };
            }
            var active = await (await _httpClient.GetAsync(ClientEndpoints.Active)).ToResult<List<ClientUser>>();
            if (!active.Succeeded)
            {
                return new Result<DashboardDataResponse> { Messages = active.Messages };
            }
            // Seats and open sessions give Available: 10 seats with 3 open sessions leave 7.
            var seats = status.Data.MaxNumberOfUsers;
            var sessions = active.Data;
            // Each open session becomes one client row whose only job id is the session Id;
            // LoginTime is shown in the browser's local time and is null when unset.
            return Result<DashboardDataResponse>.Success(new DashboardDataResponse
            {
                OnlineServer = status.Data.IsLicensed,
                MaxConcurrentLimit = seats,
                CurrentConcurrentLimit = sessions.Count,
                Clients = sessions.Select(session => new DashboardClientResponse
                {
                    ClientName = session.Name,
                    TimeOfConnection = session.LoginTime?.LocalDateTime,
                    IPAddress = session.IP,
                    JobIds = new List<int> { session.Id },
                    FeatureName = FeatureName
                }).ToList(),
                Features = new List<DashboardFeatureResponse>
                {
                    new DashboardFeatureResponse { Feature = FeatureName, MaxConcurrent = seats, Available = seats - sessions.Count }
                }
            });
        }

        public async Task<IPaginatedResult<ClientUser>> GetConnectionHistoriesAsync(GetAllConnectionHistoryRequest request)
        {
            // History is a POST, because paging, search and orderings travel in the request body.
            var response = await _httpClient.PostAsJsonAsync(ClientEndpoints.History, request);
            return await response.ToPaginatedResult<ClientUser>();
        }

        public async Task<IResult<LicenseStatusResponse>> ImportLicenseAsync()
        {
            // The import takes no body; the server answers with the licence status after the
            // reread.
            var response = await _httpClient.PostAsync(LicenseEndpoints.Import, null);
            return await response.ToResult<LicenseStatusResponse>();
        }
    }
}
