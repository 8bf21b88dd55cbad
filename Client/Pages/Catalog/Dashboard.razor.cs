/*
 * Loads dashboard data for the catalog page through the injected manager and shows any failure
 * messages as error snackbars. It also lets the user ask the server to re-import its licence, then
 * reloads.
 */
namespace GARLELIO.FloatingLicenseServer.Client.Pages.Catalog
{
    using Microsoft.AspNetCore.Components;
    using MudBlazor;
    using System.Threading.Tasks;
    using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Dashboard;
    using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Models.Dashboards;

    public partial class Dashboard
    {
        [Inject] private IDashboardManager _dashboardManager { get; set; }

        /// <summary>
        /// Starts as an empty response so the markup has an object to bind before the first fetch
        /// finishes; a failed fetch keeps the last good data.
        /// </summary>
        private DashboardDataResponse State = new DashboardDataResponse();
        private bool DataLoading;

        /// <summary>
        /// Runs when parameters are set and again after a licence import; DataLoading is true while
        /// the fetch is awaited.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            DataLoading = true;
            var response = await _dashboardManager.GetDataAsync();
            if (response.Succeeded)
            {
                State = response.Data;
            }
            else
            {
                foreach (var message in response.Messages)
                {
                    _snackBar.Add(message, Severity.Error);
                }
            }
            DataLoading = false;
        }

        /// <summary>
        /// The Restart Server button: the server reads its licence file again, its messages show
        /// as snackbars, then the data is fetched anew.
        /// </summary>
        private async Task RestartService()
        {
            var response = await _dashboardManager.ImportLicenseAsync();
            foreach (var message in response.Messages)
            {
                _snackBar.Add(message, response.Succeeded ? Severity.Success : Severity.Error);
            }
            await OnParametersSetAsync();
        }
    }
}
