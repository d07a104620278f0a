using AngleSharp.Dom;
using Bunit;
using QuateNor.Client;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Debts;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Debts;

/// <summary>The debts pages as the main taxpayer sees them, with the few clicks their tests repeat.</summary>
public abstract class DebtsTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    protected IRenderedComponent<App> Open(string route)
    {
        SignIn(ActiveTaxpayer);
        var app = Start(route);
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("tr[data-id]")), Wait);
        return app;
    }

    /// <summary>The ids of the rows a table shows (the first table in the scope when one is given).</summary>
    protected static List<string> RowIds(IRenderedComponent<App> app, string scope = "") =>
        app.FindAll($"{scope} tr[data-id]".Trim()).Select(r => r.GetAttribute("data-id")!).ToList();

    /// <summary>Opens the select box inside the element and picks the option with that text.</summary>
    protected static void Pick(IRenderedComponent<App> app, string scope, string option)
    {
        app.WaitForAssertion(() =>
        {
            var box = app.Find($"{scope} .select2-selection");
            Assert.Equal("false", box.GetAttribute("aria-disabled"));
            box.Click();
            Assert.NotEmpty(app.FindAll($"{scope} li.select2-results__option"));
        }, Wait);
        app.WaitForAssertion(() => app.FindAll($"{scope} li.select2-results__option").First(li => li.TextContent.Trim() == option).Click(), Wait);
    }

    /// <summary>Clicks an action of a row's action menu.</summary>
    protected static void Action(IRenderedComponent<App> app, Guid rowId, string action) =>
        app.WaitForAssertion(() => app.Find($"tr[data-id='{rowId}'] a[data-action='{action}']").Click(), Wait);

    protected static void Button(IRenderedComponent<App> app, string scope, string text) =>
        app.WaitForAssertion(() => app.FindAll($"{scope} button").First(b => b.TextContent.Trim() == text).Click(), Wait);

    /// <summary>The text the page shows.</summary>
    protected static string Text(IRenderedComponent<App> app) => string.Concat(app.Nodes.Select(n => n.TextContent));

    protected static IElement Row(IRenderedComponent<App> app, Guid id) => app.Find($"tr[data-id='{id}']");

    protected List<Debt> MyDebts() => Store.Read(d => d.Debts.Where(x => x.TaxpayerId == ActiveTaxpayer).Select(DataStore.Copy).ToList());

    protected List<DebtInstallment> MyInstallments() => Store.Read(d => d.DebtInstallments.Where(x => x.TaxpayerId == ActiveTaxpayer).Select(DataStore.Copy).ToList());

    protected static bool DueIn(DebtInstallment i, DateTimeOffset month) => i.DueDate is { } due && due.Year == month.Year && due.Month == month.Month;

    protected static DebtInstallmentStatus Shown(DebtInstallment i) => i.MarkedPaidByUser ? DebtInstallmentStatus.PaidByUser : i.Status;
}
