using System.Globalization;
using AngleSharp.Dom;
using Bunit;
using Common.Libs.Extensions;
using QuateNor.Client;
using QuateNor.Server.Store;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Models.EBills;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.Dashboard;

/// <summary>The dashboard as the main user opens it, and the obligations the tests read back from the store.</summary>
public abstract class DashboardTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>A debt installment or a bill of an added supply, as the store holds it.</summary>
    protected record Obligation(DebtCategory Category, DebtMainCategory Main, DateTimeOffset DueDate, decimal Amount, decimal Left, bool Paid, bool IsDebt, Guid Id, Guid ItemId, string Title);

    /// <summary>The widgets' contents once loaded (the two obligation widgets show a picture when there is nothing to pay).</summary>
    protected const string CardLoaded = "#CardWidget1 .scroll-y a, #CardWidget1 img[src='media/logos/noDebts.png']";
    protected const string ListLoaded = "#ListWidget6 .scroll-y a.block, #ListWidget6 img[src='media/logos/no-debts-check.png']";
    protected const string TimelineLoaded = "#ListWidget5 .timeline-item";
    protected const string ChartLoaded = "#IndexChart .line-chart-series";

    /// <summary>Signs the main user in and opens the dashboard, once the widgets named (by their loaded contents) show.</summary>
    protected IRenderedComponent<App> OpenDashboard(params string[] loaded)
    {
        SignIn(ActiveTaxpayer);
        var app = Start("/");
        app.WaitForAssertion(() => Assert.All(loaded, selector => Assert.NotEmpty(app.FindAll(selector))), Wait);
        return app;
    }

    /// <summary>Every obligation of the main user, paid or not.</summary>
    protected List<Obligation> Obligations => Store.Read(d =>
        d.DebtInstallments.Where(i => i.TaxpayerId == ActiveTaxpayer && i.DueDate != null)
            .Join(d.Debts, i => i.DebtId, debt => debt.Id, (i, debt) => new Obligation(debt.Category, debt.Office, i.DueDate!.Value, i.Amount, i.Amount - i.PaidAmount,
                i.MarkedPaidByUser || i.Status is DebtInstallmentStatus.Paid or DebtInstallmentStatus.PaidByEpsilonPay or DebtInstallmentStatus.Zero, true, debt.Id, i.Id, debt.Description))
            .Concat(d.SupplierContracts.Where(c => c.TaxpayerId == ActiveTaxpayer)
                .Join(d.SupplierBills, c => c.SupplyId, b => b.SupplyId, (c, b) => new Obligation(DebtCategory.Bills, DebtMainCategory.Bills, b.DueDate, b.Amount, b.Amount - b.PaidAmount,
                    b.Status is BillStatus.Paid or BillStatus.Archive or BillStatus.PaidByEpsilonPay, false, c.Id, b.Id, c.FriendlyName ?? $"{c.Company.GetDisplayName()} - {c.Category.GetDisplayName()}")))
            .ToList());

    /// <summary>What is left to pay.</summary>
    protected List<Obligation> Open => Obligations.Where(o => !o.Paid && o.Left > 0).ToList();

    protected static bool InMonth(DateTimeOffset date, int monthsFromNow) =>
        date.Year == DateTime.Today.AddMonths(monthsFromNow).Year && date.Month == DateTime.Today.AddMonths(monthsFromNow).Month;

    protected static string Money(decimal amount) => amount.ToString("N2");

    /// <summary>The obligations card's coloured header.</summary>
    protected static IElement Header(IRenderedComponent<App> app) => app.Find("#CardWidget1 .card-body > div");

    /// <summary>The card's rows: the category's name and its sum.</summary>
    protected static List<(string Name, string Sum)> CardRows(IRenderedComponent<App> app) =>
        app.FindAll("#CardWidget1 .scroll-y a").Select(a => (a.TextContent.Trim(), a.ParentElement!.NextElementSibling!.TextContent.Replace("€", "").Trim())).ToList();

    /// <summary>The titles of the expire-soon list's rows.</summary>
    protected static List<string> ListTitles(IRenderedComponent<App> app) =>
        app.FindAll("#ListWidget6 .scroll-y a.block").Select(a => a.TextContent.Trim()).ToList();

    /// <summary>Opens a widget's mode menu through its trigger and picks a mode.</summary>
    protected static void PickMode(IRenderedComponent<App> app, string trigger, string menu, string mode)
    {
        app.Find(trigger).Click();
        app.WaitForAssertion(() => app.Find($"#{menu} a[data-mode='{mode}']").Click(), Wait);
    }

    /// <summary>Clicks the first element of the selector whose text contains the text, once it is there.</summary>
    protected static void Click(IRenderedComponent<App> app, string selector, string text) =>
        app.WaitForAssertion(() => app.FindAll(selector).First(e => e.TextContent.Contains(text)).Click(), Wait);

    /// <summary>The value the chart shows for a series in a month ("Name, Mon: value" of its point).</summary>
    protected static string ChartValue(IRenderedComponent<App> app, string series, int month)
    {
        var title = app.Find($"#IndexChart .line-chart-series[data-name='{series}']").QuerySelectorAll("circle title")[month - 1].TextContent;
        return title[(title.LastIndexOf(':') + 1)..].Trim();
    }

    protected static string ChartNumber(decimal value) => value.ToString("#,0.##", CultureInfo.CurrentCulture);
}
