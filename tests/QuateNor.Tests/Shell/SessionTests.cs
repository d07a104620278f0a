/*
 * Tests the client session from start to end: loading the tenant state, joining the hub, the
 * sign-in gate, the login form, logout and the session timer. Each test signs in a taxpayer, or
 * none, and starts the app. It then waits, up to Wait, for effects that arrive asynchronously from
 * the server over HTTP or the hub. Navigation is checked through bUnit's navigation manager,
 * including its history of forced loads that leave the app.
 */
using Bunit;
using Bunit.TestDoubles;
using Common.Libs.Extensions;
using Metronic.Services;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Shared.Resources;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Shell;

public class SessionTests : AppTest
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Fact]
    public void A_session_loads_the_tenant_state_joins_the_hub_and_syncs()
    {
        SignIn(ActiveTaxpayer);
        var app = Start("/");

        app.WaitForAssertion(() =>
        {
            Assert.True(TenantState.IsAuthenticated);
            Assert.Equal(ActiveTaxpayer, TenantState.TaxpayerId);
            // The hub connection has to be Connected for the server's events to reach the app.
            Assert.Equal(HubConnectionState.Connected, Services.GetRequiredService<HubConnection>().State);
        }, Wait);
        // The header's user menu shows the user's long name and the tenant's title, from the tenant state.
        app.WaitForAssertion(() => app.Find("#kt_header_user_menu_toggle .cursor-pointer").Click(), Wait);
        app.WaitForAssertion(() =>
        {
            Assert.Equal("MARINOU ELENI", app.Find(".user-name").TextContent);
            Assert.Equal("Marinou Olive Oil", app.Find(".user-email").TextContent);
        }, Wait);
        // sync-auto runs the due syncs; their hub events update the cached sync log.
        app.WaitForAssertion(() =>
        {
            // Single also fails if the cached log holds more than one SonicLedgers entry.
            var log = SyncLogs.Single(l => l.SyncType == Common.Shared.AccServices.Enums.TaxPayer.SyncType.SonicLedgers);
            Assert.True(log.IsCompletedSuccesfully);
            // An end date within the last minute shows the log comes from this session's sync, not
            // from seeded history.
            Assert.True(log.EndDate > DateTimeOffset.Now.AddMinutes(-1));
        }, Wait);
    }

    [Theory]
    [InlineData(null, "login")]
    [InlineData("20000000-0000-0000-0000-000000000002", "activate")]
    [InlineData("20000000-0000-0000-0000-000000000003", "initiate")]
    public void The_gate_sends_each_user_where_the_session_allows(string? taxpayer, string expected)
    {
        // A null taxpayer leaves the session signed out.
        if (taxpayer is not null)
            SignIn(Guid.Parse(taxpayer));
        var app = Start("/");

        // Each case expects its own route: signed out goes to login, and the two taxpayers go to
        // activate and initiate.
        app.WaitForAssertion(() => Assert.Equal(expected, Navigation.ToBaseRelativePath(Navigation.Uri)), Wait);
        // None of these users gets the app frame.
        Assert.Empty(app.FindAll(".app-sidebar"));
    }

    [Fact]
    public void The_login_form_refuses_an_empty_field_and_shows_the_subscription_check_refusal()
    {
        var app = Start("/login");
        app.WaitForAssertion(() => app.Find("input[name=email]"), Wait);
        var toasts = Services.GetRequiredService<IToastService>();

        app.Find("input[name=email]").Input("user@example.com");
        app.Find("input[name=password]").Input("secret");
        // This first submit lacks the subscription key, so exactly one field shows invalid
        // feedback and no toast appears.
        app.Find("form").Submit();
        app.WaitForAssertion(() => Assert.Single(app.FindAll(".invalid-feedback")), Wait);
        Assert.Empty(toasts.Toasts);

        app.Find("input[name=subscriptionkey]").Input("KEY-1");
        app.Find("form").Submit();

        app.WaitForAssertion(() =>
        {
            // With every field filled the form is sent. When the check refuses it, the refusal
            // appears as a toast and every input and the submit button are enabled again.
            Assert.Contains("could not be verified", app.Find(".toast").TextContent);
            Assert.All(app.FindAll("input"), input => Assert.False(input.HasAttribute("disabled")));
            Assert.False(app.Find("button[type=submit]").HasAttribute("disabled"));
        }, Wait);
        Assert.Equal("login", Navigation.ToBaseRelativePath(Navigation.Uri));
    }

    [Fact]
    public async Task Logout_leaves_for_the_server_which_ends_the_session()
    {
        SignIn(ActiveTaxpayer);
        var app = Start("/logout");

        // Logout leaves the client with a forced load of the server's logout endpoint.
        app.WaitForAssertion(() => Assert.Contains(((BunitNavigationManager)Navigation).History, h => h.Uri.EndsWith("/session/Logout") && h.Options.ForceLoad), Wait);

        var http = Services.GetRequiredService<HttpClient>();
        // The claims endpoint succeeds while signed in and returns Unauthorized after the server's
        // logout.
        Assert.True((await http.GetAsync("session/Claims")).IsSuccessStatusCode);
        await http.GetAsync("/session/Logout");
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, (await http.GetAsync("session/Claims")).StatusCode);
    }

    [Fact]
    public void The_session_timer_refreshes_and_alerts_when_it_runs_out()
    {
        SignIn(ActiveTaxpayer);
        var app = Start("/");
        app.WaitForAssertion(() => app.Find("#kt_header_user_menu_toggle .cursor-pointer").Click(), Wait);
        // The concrete TimerService is needed here because only it exposes Length.
        var timer = (TimerService)Services.GetRequiredService<ITimerService>();

        // The menu is closed and opened again, to show that reopening does not start a second
        // timer.
        app.Find("#kt_header_user_menu_toggle .cursor-pointer").Click();
        app.Find("#kt_header_user_menu_toggle .cursor-pointer").Click();
        // A two-second length makes the session run out well within the wait.
        timer.Length = TimeSpan.FromSeconds(2);
        // The link after the timer refreshes it, which restarts the count from the new length.
        app.Find("#menu-session-timer + a").Click();
        app.WaitForAssertion(() => Assert.Contains("00:02", app.Find("#menu-session-timer").TextContent), Wait);

        app.WaitForAssertion(() => Assert.Contains(LocalResources.sSessionExpiredTitle, app.Find(".swal2-popup").TextContent), Wait);
        // Opened, closed and opened again, the menu still holds one timer: one alert.
        Assert.Single(Services.GetRequiredService<ISweetAlertService>().Alerts);
        app.Find(".swal2-confirm").Click();
        // Confirming the expiry alert leads to the login page.
        app.WaitForAssertion(() => Assert.Contains(((BunitNavigationManager)Navigation).History, h => h.Uri.EndsWith("/login")), Wait);
    }
}
