using System.Globalization;
using Common.Libs.Consts;
using Common.Libs.Extensions;
using Metronic.Keenthemes.Libs;
using Metronic.Layout;
using Metronic.Services;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.SignalR.Client;
using QuateNor.Client.Services.Interfaces;

namespace QuateNor.Client;

public class Program
{
	/// <summary>
	/// The tenant hub, relative to the app's origin.
	/// </summary>
	public const string HubUrl = "hubs/tenant";

	public static async Task Main(string[] args)
	{
		var builder = WebAssemblyHostBuilder.CreateDefault(args);
		builder.RootComponents.Add<App>("#app");
		builder.RootComponents.Add<HeadOutlet>("head::after");

		AddServices(builder.Services, new Uri(builder.HostEnvironment.BaseAddress));

		var host = builder.Build();

		// The culture the user chose is kept in the browser; Greek is the default.
		var culture = await host.Services.GetRequiredService<IKTJSRuntime>().InvokeAsync<string?>("applicationCulture.get");
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture is null ? Languages.Greek.Culture : new CultureInfo(culture);

		// The tenant state listens for the first authentication change, so it must exist before the app runs.
		host.Services.GetRequiredService<TenantStateService>();

		await host.RunAsync();
	}

	/// <summary>
	/// Every service of the app. The HttpClient and the hub talk to the app's own origin.
	/// </summary>
	public static void AddServices(IServiceCollection services, Uri baseAddress)
	{
		services.AddSingleton(new HttpClient { BaseAddress = baseAddress });
		services.AddSingleton(_ => new HubConnectionBuilder().WithUrl(new Uri(baseAddress, HubUrl)).WithAutomaticReconnect().Build());

		services.AddAuthorizationCore(options =>
		{
			options.AddPolicy("ActiveTaxpayer", policy => policy.RequireAuthenticatedUser().RequireAssertion(context => context.User.Claims.GetTaxpayerActivated()));
			options.AddPolicy("InactiveTaxpayer", policy => policy.RequireAuthenticatedUser().RequireAssertion(context => !context.User.Claims.GetTaxpayerActivated()));
		});
		services.AddCascadingAuthenticationState();
		services.AddSingleton<CustomAuthenticationStateProvider>();
		services.AddSingleton<AuthenticationStateProvider>(sp => sp.GetRequiredService<CustomAuthenticationStateProvider>());

		services.AddSingleton<TenantStateService>();
		services.AddSingleton<IDownloadHandler, DownloadHandler>();
		services.AddSingleton<ISessionHandler, SessionHandler>();
		services.AddSingleton<IEPaymentService, EPaymentService>();
		services.AddLocalization();

		services.AddSingleton<IKTJSRuntime, KTJSRuntime>();
		services.AddSingleton<IKTTheme, KTTheme>();
		services.AddSingleton<ISweetAlertService, SweetAlertService>();
		services.AddSingleton<IToastService, ToastService>();
		services.AddSingleton<IKTBlockUI, KTBlockUI>();
		services.AddSingleton<ITimerService, TimerService>();
		services.AddTransient<WizardTimer>();
		services.AddSingleton<LanguageChooser>();
	}
}
