/*
 * Tests the signed-in app frame: the header's user menu, the notifications, the sidebar,
 * analytics, the payment code copy control and the error pages. StartSignedIn signs in the active
 * taxpayer, starts the app on a route and waits for the sidebar, so every test begins with the
 * frame rendered. Click retries until an element matching the selector and containing the text
 * exists, then clicks it; this covers menus that render only after an earlier click. JavaScript
 * effects are checked through bUnit's JS interop log, and server effects through the test store
 * and the server's services.
 */
using Bunit;
using Common.Shared.AccServices.DataTransferObjects.Notification;
using Common.Shared.AccServices.Enums.Notification;
using Metronic.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Client.Components;
using QuateNor.Server.Hubs;
using QuateNor.Shared.Resources;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Shell;

public class FrameTests : AppTest
{
    /// <summary>
    /// Every wait in this class is bounded at ten seconds; an assertion still failing by then fails
    /// the test.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private IRenderedComponent<App> StartSignedIn(string route = "/")
    {
        SignIn(ActiveTaxpayer);
        var app = Start(route);
        app.WaitForAssertion(() => app.Find(".app-sidebar"), Wait);
        return app;
    }

    /// <summary>
    /// First throws while nothing matches yet, and WaitForAssertion treats that as a failed attempt
    /// and tries again.
    /// </summary>
    private static void Click(IRenderedComponent<App> app, string selector, string text) =>
        app.WaitForAssertion(() => app.FindAll(selector).First(e => e.TextContent.Contains(text)).Click(), Wait);

    [Fact]
    public void The_user_menu_switches_language_and_theme_and_links_the_account_and_session_info()
    {
        var app = StartSignedIn();
        app.Find("#kt_header_user_menu_toggle .cursor-pointer").Click();

        app.WaitForAssertion(() => app.Find(".user-name"), Wait);
        var links = app.FindAll("#kt_app_header a").Select(a => a.GetAttribute("href")).ToList();
        // The header links go to sections of the account overview and to redirect routes. The
        // terms link is searched across the whole app, not just the header.
        Assert.Contains("/account/overview_1#user", links);
        Assert.Contains("/account/overview_5#sync", links);
        Assert.Contains("/redirect/ToCronus", links);
        Assert.Contains("/redirect/ToTermsAndConditions", app.FindAll("a").Select(a => a.GetAttribute("href")));

        Click(app, ".menu-link", "Language");
        Click(app, ".menu-link", "English");
        // Choosing English stores the culture under ApplicationCulture in local storage and then
        // reloads the page. VerifyInvoke throws if the reload was never invoked.
        app.WaitForAssertion(() => Assert.Equal(["ApplicationCulture", "en-US"], JSInterop.VerifyInvoke("localStorage.setItem").Arguments), Wait);
        JSInterop.VerifyInvoke("location.reload");

        app.Find("[title='Theme mode']").Click();
        Click(app, ".menu-link", "Dark");
        // The dark theme is applied through the KTThemeMode script, with the mode as its first
        // argument.
        app.WaitForAssertion(() => Assert.Equal("dark", JSInterop.VerifyInvoke("KTThemeMode.setMode").Arguments[0]), Wait);
    }

    [Fact]
    public async Task Notifications_show_unread_mark_read_when_opened_and_take_pushed_ones()
    {
        var app = StartSignedIn();
        app.WaitForAssertion(() => Assert.Contains("Electricity bill due", app.Markup), Wait);
        // The badge on the notifications button marks unread notifications.
        Assert.NotNull(app.Find(".menu-trigger > .btn .badge"));

        app.Find(".menu-trigger .btn").Click();
        app.WaitForAssertion(() =>
        {
            // Opening the menu removes the badge and marks every Activity notification of the
            // taxpayer as read in the store.
            Assert.Empty(app.FindAll(".menu-trigger > .btn .badge"));
            Assert.True(Store.Read(d => d.Notifications.Where(n => n.TaxpayerId == ActiveTaxpayer && n.Kind == NotificationKind.Activity).All(n => n.IsRead)));
        }, Wait);

        // The session's auto sync reports over the hub only after the app has joined its tenant's group.
        app.WaitForAssertion(() => Assert.Contains(SyncLogs, l => l.IsCompleted && l.EndDate > DateTimeOffset.Now.AddMinutes(-1)), Wait);
        // A notification sent to the tenant's group appears first in the activity list and brings
        // the badge back.
        await Server.Services.GetRequiredService<TenantEvents>().SendNotification(TenantState.TenantId,
            new NotificationDto { Kind = NotificationKind.Activity, Type = NotificationType.Reminder, Title = "Pushed reminder", URL = "/debts/overview", CreatedDate = DateTimeOffset.Now });
        app.WaitForAssertion(() =>
        {
            Assert.StartsWith("Pushed reminder", app.Find("#kt_topbar_notifications_activity a").TextContent);
            Assert.NotNull(app.Find(".menu-trigger > .btn .badge"));
        }, Wait);

        // Following a notification's link closes the menu.
        app.Find("#kt_topbar_notifications_activity a").Click();
        // The menu counts as closed once its dropdown's style is display:none.
        app.WaitForAssertion(() => Assert.Equal("display:none", app.Find(".menu-trigger .menu-sub-dropdown").GetAttribute("style")), Wait);
    }

    [Fact]
    public void The_sidebar_links_the_areas_and_opens_the_live_chat_of_the_signed_in_user()
    {
        var app = StartSignedIn();

        var links = app.FindAll(".app-sidebar a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Contains("/debts/overview", links);
        Assert.Contains("/ebills/overview", links);
        Assert.Contains("/tfl/overview", links);
        // The live chat script in the markup carries the signed-in user's name.
        app.WaitForAssertion(() => Assert.Contains("name: \"Eleni Marinou\"", app.Markup), Wait);

        app.Find(".app-sidebar-footer button, .app-sidebar-footer a").Click();
        // The first button or link in the sidebar footer opens the chat by calling LiveChatWidget
        // with maximize.
        app.WaitForAssertion(() => Assert.Equal("maximize", JSInterop.VerifyInvoke("LiveChatWidget.call").Arguments[0]), Wait);
    }

    [Fact]
    public void Analytics_sends_a_page_view_for_each_navigation_when_the_session_has_a_tracking_id()
    {
        // A TrackId on the taxpayer makes the session add the gtag config for that id to the
        // markup.
        Store.Write(d => d.Taxpayer(ActiveTaxpayer).TrackId = "G-TEST");
        var app = StartSignedIn();
        app.WaitForAssertion(() => Assert.Contains("gtag('config', 'G-TEST')", app.Markup), Wait);

        Navigation.NavigateTo("/debts/overview");

        // Each navigation sends a gtag call whose second argument is page_view and whose third
        // contains the new path.
        app.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["gtag"], i => i.Arguments[1] as string == "page_view"
            && i.Arguments[2]!.ToString()!.Contains("/debts/overview")), Wait);
    }

    [Fact]
    public void A_payment_code_is_copied_with_a_toast()
    {
        // PaymentCode is rendered alone, outside the app, with a label and a code.
        var code = Render<PaymentCode>(p => p.Add(c => c.Text, "RF: ").Add(c => c.Code, "RF18000000000000001"));

        code.Find("button").Click();

        Assert.Equal("RF18000000000000001", JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]);
        // Besides writing the code to the clipboard, the copy raises a success toast with the
        // copied message.
        Assert.Contains(Services.GetRequiredService<IToastService>().Toasts, t => t.Kind == AlertKind.Success && t.Message == LocalResources.sCopied);
    }

    [Theory]
    [InlineData("/500", "Something went wrong!")]
    [InlineData("/not-found", "can’t find this page")]
    [InlineData("/no-such-page", "can’t find this page")]
    public void The_error_pages_lead_back_home(string route, string text)
    {
        // The unknown route /no-such-page shows the same not-found text as /not-found itself.
        var app = StartSignedIn(route);

        app.WaitForAssertion(() => Assert.Contains(text, app.Markup), Wait);
        // Each error page has a link back to the root inside the main area.
        Assert.Contains(app.FindAll(".app-main a"), a => a.GetAttribute("href") == "/");
    }
}
