using AngleSharp.Dom;
using Bunit;
using Metronic;
using Microsoft.AspNetCore.Components;
using QuateNor.Client;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Account;

/// <summary>
/// The account page of the main user, opened by its route. The tests look into the tab they use (and the alert host), not
/// the whole app: its markup is parsed again after every render, which the waits check.
/// </summary>
public abstract class AccountTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    protected IRenderedComponent<App> App { get; private set; } = default!;

    protected IRenderedComponent<AlertHost> Alerts => App.FindComponent<AlertHost>();

    /// <summary>Signs the main user in, opens the route and returns the component of the tab once it is rendered.</summary>
    protected IRenderedComponent<TTab> Open<TTab>(string route) where TTab : IComponent
    {
        SignIn(ActiveTaxpayer);
        App = Start(route);
        IRenderedComponent<TTab>? tab = null;
        App.WaitForAssertion(() => tab = App.FindComponent<TTab>(), Wait);
        return tab!;
    }

    /// <summary>Waits for the first element of the selector whose text contains the text, and clicks it.</summary>
    protected static void Click<T>(IRenderedComponent<T> root, string selector, string text) where T : IComponent =>
        root.WaitForAssertion(() => root.FindAll(selector).First(e => e.TextContent.Contains(text)).Click(), Wait);

    /// <summary>The shown dialog (a Metronic modal).</summary>
    protected static IElement Dialog<T>(IRenderedComponent<T> root) where T : IComponent => root.Find(".modal.show");

    /// <summary>Opens a table row's action menu and picks an action.</summary>
    protected static void RowAction<T>(IRenderedComponent<T> tab, string rowText, string action) where T : IComponent
    {
        tab.WaitForAssertion(() => tab.FindAll("tbody tr").First(r => r.TextContent.Contains(rowText)).QuerySelector("button[aria-label=Actions]")!.Click(), Wait);
        tab.WaitForAssertion(() => tab.FindAll("tbody tr").First(r => r.TextContent.Contains(rowText)).QuerySelector($".menu.show a[data-action={action}]")!.Click(), Wait);
    }

    /// <summary>Waits for the alert and presses one of its buttons (swal2-confirm, swal2-deny or swal2-cancel).</summary>
    protected void Answer(string message, string button)
    {
        var alerts = Alerts;
        alerts.WaitForAssertion(() => alerts.FindAll(".swal2-popup").First(p => p.TextContent.Contains(message)).QuerySelector("." + button)!.Click(), Wait);
    }

    /// <summary>Waits for a condition on state that no render shows (WaitForAssertion checks again on renders only).</summary>
    protected static async Task Eventually(Func<Task<bool>> condition, string what)
    {
        var end = DateTime.UtcNow + Wait;
        while (!await condition())
        {
            Assert.True(DateTime.UtcNow < end, $"Not within {Wait}: {what}");
            await Task.Delay(20);
        }
    }
}
