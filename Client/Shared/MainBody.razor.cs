namespace GARLELIO.FloatingLicenseServer.Client.Shared
{
	using Microsoft.AspNetCore.Components;
	using System.Threading.Tasks;

	public partial class MainBody
	{
		private bool _drawerOpen = true;

		[Parameter] public RenderFragment ChildContent { get; set; }

		/// <summary>
		/// This is provided by the page, and invoked from here
		/// </summary>
		[Parameter] public EventCallback OnDarkModeToggle { get; set; }

		/// <summary>
		/// Invoke OnDarkMode event if it exists
		/// </summary>
		private async Task ToggleDarkMode()
		{
			await OnDarkModeToggle.InvokeAsync();
		}

		/// <summary>
		/// Show or hide the drawer
		/// </summary>
		private void DrawerToggle()
		{
			_drawerOpen = !_drawerOpen;
		}
	}
}
