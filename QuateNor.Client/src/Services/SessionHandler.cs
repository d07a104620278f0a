using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using QuateNor.Client.Services.Interfaces;

namespace QuateNor.Client.Services;

/// <summary>
/// The session behind the menu's timer: a new sign-in starts the app again where the user signs in
/// (the login page in development, else the subscription portal), and a refresh renews the server's
/// session and starts the countdown again.
/// </summary>
public class SessionHandler(NavigationManager navigation, IWebAssemblyHostEnvironment environment, HttpClient http, ITimerService timer) : ISessionHandler
{
	public void Login() => navigation.NavigateTo(environment.IsDevelopment() ? "/login" : "/redirect/ToCronus", forceLoad: true);

	public void Logout() => navigation.NavigateTo("/logout");

	public async Task RefreshSession()
	{
		var response = await http.PostAsync("session/TaxpayerInfoInitiated", null);
		response.EnsureSuccessStatusCode();
		timer.Reset();
	}
}
