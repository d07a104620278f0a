using System.Net.Http.Json;
using Bunit;
using Bunit.TestDoubles;
using Common.Libs.Extensions;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Activation;

/// <summary>What the activation and import tests share: the waits, the outbox, the session's claims and the navigation.</summary>
public abstract class ActivationTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>…0004: not activated, tenant type Physical, two TINs to pick from.</summary>
    protected static readonly Guid PhysicalTaxpayer = Guid.Parse("20000000-0000-0000-0000-000000000004");

    protected Outbox Outbox => Server.Services.GetRequiredService<Outbox>();

    /// <summary>Waits for a state that no render follows (the store, the hub), checking it every 20 ms.</summary>
    protected static void Until(Func<bool> condition)
    {
        var end = DateTime.UtcNow + Wait;
        while (!condition())
        {
            if (DateTime.UtcNow > end)
                Assert.Fail("The condition was not met in time.");
            Thread.Sleep(20);
        }
    }

    /// <summary>Waits until the hub is connected and in the tenant's group: the tenant state joins it right after connecting;
    /// joining again (a group holds a connection once) returns when the server has it.</summary>
    protected void UntilTenantGroupJoined()
    {
        var hub = Services.GetRequiredService<HubConnection>();
        Until(() => hub.State == HubConnectionState.Connected);
        hub.InvokeAsync("JoinTenantGroup", TenantState.TenantId).GetAwaiter().GetResult();
    }

    /// <summary>Clicks the first element of the selector whose text contains the text, once it has rendered.</summary>
    protected static void Click(IRenderedComponent<App> app, string selector, string text) =>
        app.WaitForAssertion(() => app.FindAll(selector).First(e => e.TextContent.Contains(text)).Click(), Wait);

    /// <summary>Confirms (or cancels) the open alert and returns its text.</summary>
    protected static string Answer(IRenderedComponent<App> app, bool confirm = true)
    {
        var text = "";
        app.WaitForAssertion(() =>
        {
            text = app.Find(".swal2-popup").TextContent;
            app.Find(confirm ? ".swal2-confirm" : ".swal2-cancel").Click();
        }, Wait);
        return text;
    }

    /// <summary>The claims of the session, as the server holds them now.</summary>
    protected Dictionary<string, string> SessionClaims() =>
        Services.GetRequiredService<HttpClient>().GetFromJsonAsync<Dictionary<string, string>>("session/Claims").GetAwaiter().GetResult()!;

    protected bool LeftFor(string uri) =>
        ((BunitNavigationManager)Navigation).History.Any(h => h.Uri == uri && h.Options.ForceLoad);

    protected bool Activated(Guid taxpayer) => Store.Read(d => d.Taxpayer(taxpayer).Activated);
}
