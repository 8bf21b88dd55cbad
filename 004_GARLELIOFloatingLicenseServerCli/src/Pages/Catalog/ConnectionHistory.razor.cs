using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Extensions;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Catalog.Users;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Domain.Entities.Catalog;
using GARLELIO.FloatingLicenseServer.Shared.Models.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Client.Pages.Catalog
{
    public partial class ConnectionHistory
    {
        private string _searchString = "";
        private MudTable<ClientConnectionHistory> _table;
        /// <summary>
        /// MudTable calls this on every page, sort or page-size change. _searchString is read only
        /// then, so a new search applies on the next reload.
        /// </summary>
        private async Task<TableData<ClientConnectionHistory>> ServerReload(TableState state)
        {
            try
            {
                // State.Page is MudBlazor's zero-based page index and is passed through unchanged.
                var request = new FloatingLicenseServer.Shared.Models.Requests.PaginationRequest(state.PageSize, state.Page, state.SortLabel, state.SortDirection.ToSortDirectionString(), _searchString);
                var response = await _connectionHistoryManager.GetAllConnectionHistoryByUserAsync(request);
                if (response.Succeeded)
                {
                    var data = response.Data;
                    return new TableData<ClientConnectionHistory>() { TotalItems = response.TotalCount, Items = data };
                }
                else
                {
                    // Only the first message is shown, and the list must not be empty.
                    _snackBar.Add(response.Messages[0], Severity.Error);
                    // The page is empty, but the total from the failed response is kept for the
                    // pager.
                    return new TableData<ClientConnectionHistory>() { TotalItems = response.TotalCount, Items = new List<ClientConnectionHistory>() };
                }
            }
            catch (Exception ex)
            {
                // Errors become a snackbar and an empty page with zero total, so the table never
                // receives the exception.
                _snackBar.Add(ex.Message, Severity.Error);
                return new TableData<ClientConnectionHistory>() { TotalItems = 0, Items = new List<ClientConnectionHistory>() };
            }
        }
    }
}
