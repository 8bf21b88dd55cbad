using System.Threading.Tasks;
using MudBlazor;
using GARLELIO.FloatingLicenseServer.Application.Requests.Identity;

namespace GARLELIO.FloatingLicenseServer.Client.Pages.Authentication
{
    public partial class Login
    {
        private readonly TokenRequest _tokenModel = new TokenRequest();

        /// <summary>
        /// Runs only once both fields are filled. On success the authentication state changes and
        /// the layout swaps the login panel for the page; the login route itself moves on to /home.
        /// </summary>
        private async Task SubmitAsync()
        {
            var result = await _authenticationManager.Login(_tokenModel);
            if (!result.Succeeded)
            {
                foreach (var message in result.Messages)
                {
                    _snackBar.Add(message, Severity.Error);
                }
            }
            else if (_navigationManager.ToBaseRelativePath(_navigationManager.Uri).StartsWith("login"))
            {
                _navigationManager.NavigateTo("/home");
            }
        }
    }
}
