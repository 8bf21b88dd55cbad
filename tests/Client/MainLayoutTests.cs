/*
 * Renders MainLayout over ClientTestContext's fake server and checks three behaviours. The layout
 * differs for signed-out and signed-in users. The dark-mode button switches the theme and writes
 * the choice to local storage. An expired token is refreshed before a request goes out, and both
 * tokens are cleared once the refresh is refused. Signing in writes tokens straight into storage,
 * so it sends nothing to the fake server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Xunit;
using GARLELIO.FloatingLicenseServer.Application.Responses.Identity;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Managers.Identity.Authentication;
using GARLELIO.FloatingLicenseServer.Client.Infrastructure.Settings;
using GARLELIO.FloatingLicenseServer.Client.Pages.Authentication;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Tests.Client
{
    public class MainLayoutTests : ClientTestContext
    {
        private Task SignInAsync(DateTimeOffset expires)
        {
            // The expiry passed in decides whether the client will treat the stored token as
            // expired.
            return Services.GetRequiredService<IAuthenticationManagerStorage>().SaveTokensAsync(Jwt(expires), "refresh-1");
        }

        [Fact]
        public async Task SignedOutShowsLoginPanelAndSignedInShowsDrawer()
        {
            var cut = RenderLayout(b => { b.OpenComponent<Login>(0); b.CloseComponent(); });
            Assert.Empty(cut.FindAll(".mud-drawer"));
            // Submitting the empty form must show validation and send nothing, which the empty
            // Requests list confirms.
            cut.Find(".mud-paper form").Submit();
            cut.WaitForAssertion(() => Assert.Contains("The Email field is required.", cut.Markup));
            Assert.Empty(Requests);

            await SignInAsync(DateTimeOffset.UtcNow.AddHours(1));
            // A new render is used because the first one was made while signed out.
            var drawer = RenderLayout(b => b.AddMarkupContent(0, "<p>page</p>")).Find(".mud-drawer").TextContent;
            Assert.Contains("Dashboard", drawer);
            Assert.Contains("Connection History", drawer);
        }

        [Fact]
        public async Task DarkModeToggleFlipsThemeAndKeepsIt()
        {
            await SignInAsync(DateTimeOffset.UtcNow.AddHours(1));
            var cut = RenderLayout(b => b.AddMarkupContent(0, "<p>page</p>"));
            // Reads the theme the layout handed to MudThemeProvider.
            MudTheme Theme(IRenderedComponent<Microsoft.AspNetCore.Components.Authorization.CascadingAuthenticationState> c) => c.FindComponent<MudThemeProvider>().Instance.Theme;
            Assert.Same(GarlelioTheme.DefaultTheme, Theme(cut));

            // The toggle is taken to be the last button in the app bar, so moving it breaks this
            // lookup.
            cut.FindAll(".mud-appbar button").Last().Click();
            cut.WaitForAssertion(() => Assert.Same(GarlelioTheme.DarkTheme, Theme(cut)));
            Assert.Equal("true", Storage["darkMode"]);
            // A newly rendered layout reads "darkMode" from storage and starts dark, which shows
            // the choice outlives the component.
            Assert.Same(GarlelioTheme.DarkTheme, Theme(RenderLayout(b => { })));

            cut.FindAll(".mud-appbar button").Last().Click();
            cut.WaitForAssertion(() => Assert.Same(GarlelioTheme.DefaultTheme, Theme(cut)));
            Assert.Equal("false", Storage["darkMode"]);
        }

        [Fact]
        public async Task ExpiredTokenIsRefreshedBeforeTheRequestAndClearedWhenRefused()
        {
            var fresh = Jwt(DateTimeOffset.UtcNow.AddHours(1));
            // Paths ending in /refresh get a new token pair with refresh token "refresh-2". Every
            // other request gets a plain success.
            Answer = r => r.RequestUri.AbsolutePath.EndsWith("/refresh")
                ? Result<TokenResponse>.Success(new TokenResponse { Token = fresh, RefreshToken = "refresh-2" })
                : new Result { Succeeded = true };
            // The stored token expired five minutes ago, so the next request must trigger a
            // refresh first.
            await SignInAsync(DateTimeOffset.UtcNow.AddMinutes(-5));
            var cut = RenderLayout(b => b.AddMarkupContent(0, "<p>page</p>"));
            var http = Services.GetRequiredService<System.Net.Http.HttpClient>();

            await http.GetAsync("api/license/status");
            // The refresh is recorded before the status call, and the status call carries the
            // fresh token.
            Assert.Equal(new[] { "/api/identity/token/refresh", "/api/license/status" }, Requests.Select(r => r.RequestUri.AbsolutePath));
            Assert.Equal(fresh, Requests[1].Headers.Authorization.Parameter);
            Assert.Equal("refresh-2", Storage["refreshToken"]);

            // From here every answer fails, including the refresh.
            Answer = r => Result<TokenResponse>.Fail("Invalid refresh token.");
            await SignInAsync(DateTimeOffset.UtcNow.AddMinutes(-5));
            await http.GetAsync("api/clients/active");
            // A refused refresh removes both keys, and the request then goes out with no
            // Authorization header.
            Assert.False(Storage.ContainsKey("authToken") || Storage.ContainsKey("refreshToken"));
            Assert.Null(Requests.Last().Headers.Authorization);
            // The layout re-renders as signed out, so the drawer disappears.
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-drawer")));
        }
    }
}
