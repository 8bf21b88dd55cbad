using System;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Configurations;
using GARLELIO.FloatingLicenseServer.Application.Interfaces.Services;
using GARLELIO.FloatingLicenseServer.Application.Responses.Dashboard;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;
using Microsoft.Extensions.Options;

namespace GARLELIO.FloatingLicenseServer.Infrastructure.Services
{
    /// <summary>
    /// Reads the host's name, user and addresses; the public address comes from AppConfiguration.PublicIpAPI.
    /// </summary>
    public class ServerInformationService : IServerInformationService
    {
        private readonly HttpClient _httpClient;
        private readonly AppConfiguration _appConfig;

        public ServerInformationService(HttpClient httpClient, IOptions<AppConfiguration> appConfig)
        {
            _httpClient = httpClient;
            _appConfig = appConfig.Value;
        }

        public Task<IResult<ServerInformationResponse>> GetServerInformation()
        {
            var response = new ServerInformationResponse
            {
                MachineName = Environment.MachineName,
                UserName = Environment.UserName,
                UserDomainName = Environment.UserDomainName
            };
            response.LocalIps.AddRange(NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString()));
            return Task.FromResult<IResult<ServerInformationResponse>>(Result<ServerInformationResponse>.Success(response));
        }

        public async Task<IResult<string>> GetPublicIP()
        {
            try
            {
                var ip = await _httpClient.GetStringAsync(_appConfig.PublicIpAPI);
                return Result<string>.Success(ip.Trim());
            }
            catch (Exception ex)
            {
                return Result<string>.Fail($"The public IP could not be read from {_appConfig.PublicIpAPI}: {ex.Message}");
            }
        }
    }
}
