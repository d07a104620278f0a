using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Client.Services;
using QuateNor.Shared.Models.Account;
using QuateNor.Server.Services;
using QuateNor.Server.Store;

namespace QuateNor.Tests.Helpers;

/// <summary>
/// The client as Program joins it, rendered by bUnit, against the server stand-in running in-process.
/// A session exists only when the test opens one with SignIn.
/// </summary>
public abstract class AppTest : BunitContext
{
    public static readonly Guid ActiveTaxpayer = Guid.Parse("20000000-0000-0000-0000-000000000001");
    public static readonly Guid InactiveTaxpayer = Guid.Parse("20000000-0000-0000-0000-000000000002");
    public static readonly Guid UninitializedTaxpayer = Guid.Parse("20000000-0000-0000-0000-000000000003");

    private static readonly Uri Origin = new("http://localhost/");
    private readonly CookieContainer _cookies = new();

    protected WebApplicationFactory<global::Program> Server { get; }

    protected AppTest(string environment = "Development")
    {
        Server = new WebApplicationFactory<global::Program>().WithWebHostBuilder(b => b.UseEnvironment("Development").UseSetting("Sync:DelayMs", "20").UseSetting("Documents:DelayMs", "20"));
        JSInterop.Mode = JSRuntimeMode.Loose;
        foreach (var placeholder in Services.Where(d => d.ImplementationType?.Name.StartsWith("Placeholder") == true).ToList())
            Services.Remove(placeholder);
        QuateNor.Client.Program.AddServices(Services, Origin);
        Services.AddSingleton<IWebAssemblyHostEnvironment>(new HostEnvironment(environment));
        Services.AddSingleton(_ => Server.CreateDefaultClient(Origin, new CookieContainerHandler(_cookies)));
        Services.AddSingleton(_ => new HubConnectionBuilder().WithUrl(new Uri(Origin, QuateNor.Client.Program.HubUrl), o =>
        {
            o.HttpMessageHandlerFactory = _ => new CookieContainerHandler(_cookies) { InnerHandler = Server.Server.CreateHandler() };
            o.Transports = HttpTransportType.LongPolling;
        }).Build());
    }

    protected DataStore Store => Server.Services.GetRequiredService<DataStore>();

    public enum Refusal { ModuleOff, NotLoggedIn, NoCredentials }

    /// <summary>Puts the main user's EpsilonPay in the state that makes the payment wizards' first step refuse.</summary>
    protected void RefuseEpsilonPay(Refusal refusal) => Store.Write(d =>
    {
        var user = d.EpsilonPayUsers.Single(u => u.TaxpayerId == ActiveTaxpayer);
        if (refusal == Refusal.ModuleOff) user.ModuleEnabled = false;
        if (refusal == Refusal.NotLoggedIn) user.LoggedIn = false;
        if (refusal == Refusal.NoCredentials) d.EpsilonPayCredentials.RemoveAll(c => c.TaxpayerId == ActiveTaxpayer);
    });

    protected TenantStateService TenantState => Services.GetRequiredService<TenantStateService>();

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>The client's sync logs once their request has answered, else none. A wait's check runs on the renderer's
    /// dispatcher: blocked there on a request that resumes on that dispatcher, it would never end.</summary>
    protected List<DataSyncLogDto> SyncLogs => TenantState.DataSyncLogs is { IsCompletedSuccessfully: true } logs ? logs.Result : [];

    /// <summary>Opens a session for a taxpayer of the data file, through the server stand-in's test entry.</summary>
    protected void SignIn(Guid taxpayerId)
    {
        var cookie = TestSessions.OpenSession(Server.Services, taxpayerId).Split('=', 2);
        _cookies.Add(Origin, new Cookie(cookie[0], cookie[1]));
    }

    /// <summary>Starts the app at a route, as Program does: the tenant state first, then the app itself.</summary>
    protected IRenderedComponent<App> Start(string route = "/")
    {
        _ = TenantState;
        Navigation.NavigateTo(route);
        return Render<App>();
    }

    /// <summary>The client's services hold the hub connection, which only disposes asynchronously.</summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            DisposeAsync().AsTask().GetAwaiter().GetResult();
            Server.Dispose();
        }
        else
            base.Dispose(disposing);
    }

    private sealed class HostEnvironment(string environment) : IWebAssemblyHostEnvironment
    {
        public string Environment => environment;
        public string BaseAddress => Origin.ToString();
    }
}
