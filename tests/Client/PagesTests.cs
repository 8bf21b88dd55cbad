/*
 * Seeds 22 known sessions in the shared server's ClientUsers table, then checks what Dashboard and
 * ConnectionHistory render from them. Because the ServerFactory fixture is shared by the class,
 * each constructor first deletes the rows left by earlier tests. Each test waits up to five
 * seconds for the pages' requests to complete before asserting.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Xunit;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Pages.Catalog;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Infrastructure.Contexts;
using GARLELIO.FloatingLicenseServer.Infrastructure.Services;
using GARLELIO.FloatingLicenseServer.Tests.Server;

namespace GARLELIO.FloatingLicenseServer.Tests.Client
{
    /// <summary>
    /// The pages with the real DashboardManager over the in-process server, signed in as the administrator.
    /// </summary>
    public class PagesTests : ClientTestContext, IClassFixture<ServerFactory>
    {
        /// <summary>
        /// Handing the test server's handler to the base makes the client's requests run in-process
        /// instead of against the fake.
        /// </summary>
        public PagesTests(ServerFactory factory) : base(factory.Server.CreateHandler())
        {
            using var scope = factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<FloatingLicenseServerContext>();
            // Removes rows left by earlier tests on the shared factory, so the counts below hold
            // in any order.
            context.ClientUsers.RemoveRange(context.ClientUsers);
            // Sessions start two hours ago, one minute apart: user0 at start, user21 at start plus
            // 21 minutes.
            var start = DateTimeOffset.UtcNow.AddHours(-2);
            for (var i = 0; i < 22; i++)
            {
                // The last two sessions are open, with a fresh keep-alive.
                var open = i >= 20;
                // MachineName alternates by parity, so PC1 belongs to the 11 odd users, user1 to
                // user21.
                context.ClientUsers.Add(new ClientUser { Name = $"user{i}", MachineName = $"PC{i % 2}", HardwareId = $"HW{i}", IP = $"10.0.0.{i}", LoginTime = start.AddMinutes(i), LastAliveTime = open ? DateTimeOffset.UtcNow : start.AddMinutes(i), LogoutTime = open ? null : start.AddMinutes(i + 1) });
            }
            context.SaveChanges();
            // A constructor cannot be async, so the login is blocked on with Wait.
            Services.GetRequiredService<IAuthenticationManager>().Login(new TokenRequest { Email = DatabaseSeeder.AdministratorEmail, Password = DatabaseSeeder.AdministratorPassword }).Wait();
        }

        private IRenderedComponent<Microsoft.AspNetCore.Components.Authorization.CascadingAuthenticationState> RenderPage<TPage>() where TPage : Microsoft.AspNetCore.Components.IComponent
        {
            return RenderLayout(b => { b.OpenComponent<TPage>(0); b.CloseComponent(); });
        }

        [Fact]
        public void Dashboard_ShowsTheServersDataAndRestartReimportsTheLicence()
        {
            var cut = RenderPage<Dashboard>();
            // Seeing user21 means the session data has arrived.
            cut.WaitForAssertion(() => Assert.Contains("user21", cut.Markup), TimeSpan.FromSeconds(5));
            var tables = cut.FindAll("table");
            Assert.Contains("Server is offline", tables[0].TextContent);
            Assert.Equal(new[] { "2", "2", "-2" }, tables[0].QuerySelectorAll("td").Skip(1).Take(3).Select(td => td.TextContent.Trim()));
            // One row per open session: user20 and user21.
            Assert.Equal(2, tables[1].QuerySelectorAll("tbody tr").Length);
            Assert.Contains("Concurrent Licence Server", tables[2].TextContent);

            cut.FindAll("button").Single(b => b.TextContent.Contains("Restart Server")).Click();
            var snackbar = Services.GetRequiredService<ISnackbar>();
            // The snackbar's message is matched only by its start, "No licence file in".
            cut.WaitForAssertion(() => Assert.Contains(snackbar.ShownSnackbars, s => s.Message.StartsWith("No licence file in")), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void ConnectionHistory_ListsNewestFirstPagesAndPagesThroughSearchResults()
        {
            var cut = RenderPage<ConnectionHistory>();
            // Returns the first cell of each body row, which holds the user name.
            string[] Names() => cut.FindAll("tbody tr").Select(tr => tr.QuerySelector("td").TextContent).ToArray();
            cut.WaitForAssertion(() => Assert.Equal("user21", Names().FirstOrDefault()), TimeSpan.FromSeconds(5));
            Assert.Equal(7, cut.FindAll("th").Count);
            // Twenty-two rows fill only the first ten on page one.
            Assert.Equal(10, Names().Length);

            cut.Find("input").Change("PC1");
            cut.FindAll("button").Single(b => b.TextContent.Contains("Search")).Click();
            // The PC1 filter keeps the odd users, newest first: user21, user19 and so on down to
            // user1, which is 11 matches.
            cut.WaitForAssertion(() => Assert.Equal(new[] { "user21", "user19", "user17", "user15", "user13" }, Names().Take(5)), TimeSpan.FromSeconds(5));
            // The matched text is highlighted with mark elements.
            Assert.NotEmpty(cut.FindAll("mark"));

            // With 11 matches and ten per page, the page this button opens holds only the eleventh
            // match, user1.
            cut.FindAll(".mud-table-pagination-actions button")[2].Click();
            cut.WaitForAssertion(() => Assert.Equal(new[] { "user1" }, Names()), TimeSpan.FromSeconds(5));
        }
    }
}
