/*
 * Renders a Blazor page by hand in BuildRenderTree: a server-paged MudTable of ClientUser
 * connection records with a search box and sortable column headers. The table calls ServerReload
 * whenever it needs rows. ServerReload hands the requested page to LoadData, which sends one
 * GetAllConnectionHistoryRequest and leaves the results in fields that ServerReload then returns.
 * Typing only updates _searchString. The Search button runs OnSearch, which makes the table reload
 * through ServerReload. OnSearch uses the table reference captured during rendering, so it relies
 * on at least one render having happened.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Dashboard;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using Blazored.LocalStorage;
using Microsoft.JSInterop;
using MudBlazor;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Preferences;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Interceptors;
using GARLELIO.FloatingLicenseServer.Application.Requests.Catalog;
using GARLELIO.FloatingLicenseServer.Client.Shared.Components;

namespace GARLELIO.FloatingLicenseServer.Client.Pages.Catalog
{
    [Authorize]
    [Route("/connectionHistory")]
    public class ConnectionHistory : ComponentBase
    {
        /// <summary>
        /// Each entry pairs the sort label sent to the server with the header text. RenderHeader
        /// and RenderRow are written separately, so this order must match the order of cells in
        /// RenderRow.
        /// </summary>
        private static readonly (string SortLabel, string Title)[] Columns =
        {
            ("Name", "Name"),
            ("MachineName", "Machine Name"),
            ("HardwareId", "Hardware ID"),
            ("IP", "IP"),
            ("LoginTime", "Login Time"),
            ("LastAliveTime", "Last Active Time"),
            ("LogoutTime", "Logout Time")
        };

        /// <summary>
        /// LoadData writes these fields and ServerReload reads them. When a request fails they are
        /// not changed, so the table shows what was there before: no rows and a total of 0 on the
        /// first load.
        /// </summary>
        private IEnumerable<ClientUser> _pagedData;
        /// <summary>
        /// Set by the component reference capture in BuildRenderTree and stays null until the table
        /// has been rendered once.
        /// </summary>
        private MudTable<ClientUser> _table;
        private int _totalItems;
        private int _currentPage;
        /// <summary>
        /// Starts empty, so the first request sends an empty search term.
        /// </summary>
        private string _searchString = "";

        /// <summary>
        /// Source of every page of connection history that LoadData fetches.
        /// </summary>
        [Inject] private IDashboardManager DashboardManager { get; set; }
        [Inject] private IAuthenticationManagerStorage _authenticationManagerStorage { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private ILocalStorageService _localStorage { get; set; }
        [Inject] private IClientPreferenceManager _clientPreferenceManager { get; set; }
        [Inject] private IHttpInterceptorManager _interceptor { get; set; }
        [Inject] private HttpClient _httpClient { get; set; }
        [Inject] private IDialogService _dialogService { get; set; }
        [Inject] private ISnackbar _snackBar { get; set; }
        [Inject] private FloatingServerAuthenticationStateProvider _stateProvider { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IAuthenticationManager _authenticationManager { get; set; }

        bool _loaded;

        /// <summary>
        /// OnInitialized runs before the first BuildRenderTree, so the first render already takes
        /// the table branch.
        /// </summary>
        protected override void OnInitialized()
        {
            _loaded = true;
        }

        private async Task<TableData<ClientUser>> ServerReload(TableState state, CancellationToken cancellationToken)
        {
            // The page is the one the table asks for, so paging through search results works;
            // only OnSearch goes back to the first page. The term itself is only applied when
            // OnSearch or the table triggers a reload.
            // The table's page index starts at 0, the server's page numbers at 1.
            await LoadData(state.Page + 1, state.PageSize, state);
            // Example: if the table asks for page index 2 with size 10, LoadData requests page 3
            // of size 10, and this returns the rows and total it just stored.
            return new TableData<ClientUser> {TotalItems = _totalItems, Items = _pagedData};
        }

        private async Task LoadData(int pageNumber, int pageSize, TableState state)
        {
            string[] orderings;
            // SortLabel is set once the user clicks a header's MudTableSortLabel. Sorting
            // LoginTime ascending sends "LoginTime Ascending". If the direction is None, only the
            // bare label is sent.
            if (!string.IsNullOrEmpty(state.SortLabel))
            {
                orderings = state.SortDirection != SortDirection.None
                    ? new[] {$"{state.SortLabel} {state.SortDirection}"}
                    : new[] {state.SortLabel};
            }
            else
            {
                // With no column chosen, the newest logins come first, sent as "LoginTime
                // Descending".
                orderings = new[] {$"{nameof(ClientUser.LoginTime)} {SortDirection.Descending}"};
            }
            var request = new GetAllConnectionHistoryRequest(pageNumber, pageSize, _searchString, orderings);
            var response = await DashboardManager.GetConnectionHistoriesAsync(request);
            if (response.Succeeded)
            {
                _totalItems = response.TotalCount;
                _currentPage = response.CurrentPage;
                _pagedData = response.Data;
            }
            else
            {
                // On failure, each server message becomes its own error snackbar, and the paging
                // fields keep their previous values.
                foreach (var message in response.Messages)
                {
                    _snackBar.Add(message, Severity.Error);
                }
            }
        }

        private async Task OnSearch()
        {
            // A new search starts on the first page: moving there reloads by itself. Reload is
            // driven by the table, which calls ServerReload with its current TableState.
            if (_table.CurrentPage > 0)
            {
                _table.NavigateTo(0);
            }
            else
            {
                await _table.ReloadServerData();
            }
        }

        /// <summary>
        /// Sequence numbers are fixed per call site so Blazor can diff renders. Each nested
        /// RenderFragment numbers its own builder from 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Lets the table container scroll instead of overflowing the page.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-container {\r\n        overflow: auto;\r\n    }\r\n</style>\r\n\r\n");
            builder.OpenComponent<HeroTitle>(1);
            builder.AddAttribute(2, "Title", "Client User Connection History");
            builder.CloseComponent();
            // The early return skips the table, so no reference is captured while the progress
            // circle is shown.
            if (!_loaded)
            {
                builder.OpenComponent<MudProgressCircular>(3);
                builder.AddAttribute(4, "Color", Color.Primary);
                builder.AddAttribute(5, "Indeterminate", true);
                builder.CloseComponent();
                return;
            }
            builder.OpenComponent<MudTable<ClientUser>>(6);
            builder.AddAttribute(7, "Elevation", 25);
            // MudTable calls this delegate for the first load, each page or sort change and each
            // ReloadServerData, passing its current TableState.
            builder.AddAttribute(8, "ServerData", new Func<TableState, CancellationToken, Task<TableData<ClientUser>>>(ServerReload));
            builder.AddAttribute(9, "Hover", true);
            builder.AddAttribute(10, "ToolBarContent", (RenderFragment)RenderToolBar);
            builder.AddAttribute(11, "HeaderContent", (RenderFragment)RenderHeader);
            // Adapts RenderRow into the per-item template that the table invokes once for each
            // ClientUser in the returned page.
            builder.AddAttribute(12, "RowTemplate", (RenderFragment<ClientUser>)(context => rowBuilder => RenderRow(rowBuilder, context)));
            builder.AddAttribute(13, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                pagerBuilder.OpenComponent<TablePager>(0);
                pagerBuilder.CloseComponent();
            }));
            // Stores the rendered table so OnSearch can call NavigateTo and ReloadServerData on
            // it.
            builder.AddComponentReferenceCapture(14, component => _table = (MudTable<ClientUser>)component);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex;");
            builder.OpenComponent<MudTextField<string>>(2);
            builder.AddAttribute(3, "Placeholder", "Search");
            builder.AddAttribute(4, "Adornment", Adornment.Start);
            builder.AddAttribute(5, "AdornmentIcon", Icons.Material.Filled.Search);
            builder.AddAttribute(6, "IconSize", Size.Medium);
            builder.AddAttribute(7, "Class", "mt-0");
            builder.AddAttribute(8, "Text", _searchString);
            // Only stores the term; no request is made until the Search button runs OnSearch.
            builder.AddAttribute(9, "TextChanged", EventCallback.Factory.Create<string>(this, value => _searchString = value));
            builder.CloseComponent();
            builder.OpenComponent<MudButton>(10);
            builder.AddAttribute(11, "DropShadow", false);
            builder.AddAttribute(12, "Variant", Variant.Filled);
            builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearch));
            builder.AddAttribute(14, "StartIcon", Icons.Material.Filled.Search);
            builder.AddAttribute(15, "IconColor", Color.Surface);
            builder.AddAttribute(16, "Color", Color.Secondary);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Search")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            // One MudTh is emitted per Columns entry. Reusing sequence 0 inside the loop is valid
            // because every iteration comes from the same code location.
            foreach (var (sortLabel, title) in Columns)
            {
                builder.OpenComponent<MudTh>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudTableSortLabel<ClientUser>>(0);
                    // This label is what arrives as state.SortLabel in LoadData when the header is
                    // clicked.
                    cell.AddAttribute(1, "SortLabel", sortLabel);
                    cell.AddAttribute(2, "ChildContent", (RenderFragment)(label => label.AddContent(0, title)));
                    cell.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        private void RenderRow(RenderTreeBuilder builder, ClientUser context)
        {
            // Sequence bases are spaced by 10 because each helper uses sequence, sequence + 1 and
            // sequence + 2. This keeps every cell's numbers distinct.
            RenderHighlightedCell(builder, 0, "Name", context.Name);
            RenderHighlightedCell(builder, 10, "MachineName", context.MachineName);
            RenderHighlightedCell(builder, 20, "HardwareId", context.HardwareId);
            RenderHighlightedCell(builder, 30, "IP", context.IP);
            RenderTimeCell(builder, 40, "LoginTime", context.LoginTime);
            RenderTimeCell(builder, 50, "LastAliveTime", context.LastAliveTime);
            RenderTimeCell(builder, 60, "LogoutTime", context.LogoutTime);
        }

        /// <summary>
        /// Wraps the text in MudHighlighter so parts matching the current _searchString are
        /// highlighted. The term is read when the cell renders.
        /// </summary>
        private void RenderHighlightedCell(RenderTreeBuilder builder, int sequence, string dataLabel, string text)
        {
            builder.OpenComponent<MudTd>(sequence);
            builder.AddAttribute(sequence + 1, "DataLabel", dataLabel);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudHighlighter>(0);
                cell.AddAttribute(1, "Text", text);
                cell.AddAttribute(2, "HighlightedText", _searchString);
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it reads no instance state. A null time renders an empty cell, for
        /// example a LogoutTime that was never set.
        /// </summary>
        private static void RenderTimeCell(RenderTreeBuilder builder, int sequence, string dataLabel, DateTimeOffset? time)
        {
            builder.OpenComponent<MudTd>(sequence);
            builder.AddAttribute(sequence + 1, "DataLabel", dataLabel);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(cell =>
            {
                if (time.HasValue)
                {
                    // LocalDateTime converts the offset to the local time zone of the machine
                    // running this code before it is displayed.
                    cell.AddContent(0, time.Value.LocalDateTime);
                }
            }));
            builder.CloseComponent();
        }
    }
}
