/*
 * Drives the payments overview page through bUnit. Every test starts from StartList, which signs
 * in the active taxpayer, renders the route and waits until the server-paged table reports its 27
 * entries, so later assertions can rely on the first page being present. Interactions go through
 * Click, which waits for an element and then finds and clicks it inside the renderer's dispatcher.
 * Because data arrives asynchronously, results are polled with WaitForAssertion up to the shared
 * Wait.
 */
using System.Text.Json;
using AngleSharp.Dom;
using Bunit;
using Common.Localization;
using Metronic.Enums;
using Metronic.Extensions;
using QuateNor.Client;
using QuateNor.Shared.Resources;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.EpsilonPay;

/// <summary>The user's payments at /epsilonPay/payments/overview: paged by the server, searched, filtered, receipts.</summary>
public class PaymentsListTests : AppTest
{
    /// <summary>
    /// Upper bound for every WaitForAssertion here; polling stops as soon as the assertion passes,
    /// so the full time is only spent when a test fails.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Builds the text the table and the receipt print for an amount: the current culture's "N2"
    /// format plus a euro sign, e.g. 32.90m gives "32.90 €" under a culture with a point separator.
    /// </summary>
    private static string Euro(decimal amount) => amount.ToString("N2") + " €";

    private IRenderedComponent<App> StartList()
    {
        SignIn(ActiveTaxpayer);
        var app = Start("/epsilonPay/payments/overview");
        // Waiting for the total makes sure the server's first page has replaced any loading state
        // before rows are read.
        app.WaitForAssertion(() => Assert.Contains("of 27 entries", app.Find(".dataTables_info").TextContent), Wait);
        return app;
    }

    /// <summary>
    /// Only rows with a data-id count as payments; the first cell of each holds the description.
    /// </summary>
    private static List<string> Descriptions(IRenderedComponent<App> app) =>
        app.FindAll("#payments-table-card tbody tr[data-id]").Select(r => r.Children[0].TextContent).ToList();

    /// <summary>Waits for the element, then finds and clicks it in one go on the renderer (no render in between).</summary>
    private static async Task Click(IRenderedComponent<App> app, Func<IElement> find)
    {
        // The first lookup only proves the element exists; the lookup and click repeat inside
        // InvokeAsync so that no render can replace the element between finding and clicking it.
        app.WaitForAssertion(() => find(), Wait);
        await app.InvokeAsync(() => find().Click());
    }

    private static IElement FilterButton(IRenderedComponent<App> app) =>
        app.FindAll("#payments-table-card .card-toolbar button").First(b => b.TextContent.Contains(GlobalResources.sFilter));

    [Fact]
    public async Task The_list_shows_a_page_of_25_payments_newest_first()
    {
        var app = StartList();

        var rows = app.FindAll("#payments-table-card tbody tr[data-id]");
        Assert.Equal(25, rows.Count);
        // Checks the description, date, two amounts and code of the newest row; the columns left
        // out of the index list are not compared.
        Assert.Equal(["Cosmote bill 12/2026", "08/12/2026", Euro(32.90m), Euro(0.60m), "CLR2026120800027"],
            new[] { 0, 3, 4, 5, 6 }.Select(i => rows[0].Children[i].TextContent.Trim()));
        Assert.Equal("Debt", rows[1].Children[1].TextContent.Trim());
        // 27 entries at 25 a page leave exactly the two oldest payments for the second page, which
        // is what the Next click checks.
        Assert.Equal("Showing 1 to 25 of 27 entries", app.Find(".dataTables_info").TextContent);

        await Click(app, () => app.FindAll(".pagination button").First(b => b.TextContent == "Next"));
        app.WaitForAssertion(() => Assert.Equal(["Cosmote bill 02/2026", "Zenith bill 01/2026"], Descriptions(app)), Wait);
    }

    /// <summary>
    /// Lowercase text matching capitalised descriptions shows the search ignores case; the second
    /// case matches only a payment code.
    /// </summary>
    [Theory]
    [InlineData("zenith", new[] { "Zenith bill 11/2026", "Zenith bill 02/2026", "Zenith bill 01/2026" })]
    [InlineData("RF2020018", new[] { "Income tax 2025 - installment 4" })]
    public async Task The_search_looks_in_descriptions_and_payment_codes(string text, string[] expected)
    {
        var app = StartList();

        await app.InvokeAsync(() => app.Find($"input[placeholder='{LocalResources.sSearchEPayments}']").Input(text));
        // The key-up is raised after the value has been set, so the search reads the full text.
        await app.InvokeAsync(() => app.Find($"input[placeholder='{LocalResources.sSearchEPayments}']").KeyUp("a"));

        app.WaitForAssertion(() => Assert.Equal(expected, Descriptions(app)), Wait);
    }

    [Fact]
    public async Task The_category_filter_applies_and_resets()
    {
        var app = StartList();
        // An unfiltered list shows the filter button in light primary; it turns light success once
        // a filter is applied and returns after Reset.
        Assert.Contains(ButtonColor.LightPrimary.GetDescription(), FilterButton(app).ClassList);

        await Click(app, () => FilterButton(app));
        // The category picker is a select2 widget: its selection is opened first, then the option
        // is clicked.
        await Click(app, () => app.Find("#bills-fmenu .select2-selection"));
        await Click(app, () => app.FindAll("#bills-fmenu .select2-results__option").First(o => o.TextContent == LocalResources.sPublicDebts));
        await Click(app, () => app.FindAll("#bills-fmenu button").First(b => b.TextContent == "Apply"));

        app.WaitForAssertion(() =>
        {
            // 6 of the 27 payments belong to the debts category.
            Assert.Equal(6, Descriptions(app).Count);
            Assert.All(app.FindAll("#payments-table-card tbody tr[data-id]"), r => Assert.Equal("Debt", r.Children[1].TextContent.Trim()));
            Assert.Contains(ButtonColor.LightSuccess.GetDescription(), FilterButton(app).ClassList);
        }, Wait);

        await Click(app, () => FilterButton(app));
        await Click(app, () => app.FindAll("#bills-fmenu button").First(b => b.TextContent == "Reset"));
        app.WaitForAssertion(() =>
        {
            Assert.Contains("of 27 entries", app.Find(".dataTables_info").TextContent);
            Assert.Contains(ButtonColor.LightPrimary.GetDescription(), FilterButton(app).ClassList);
        }, Wait);
    }

    [Fact]
    public async Task A_row_s_menu_downloads_its_receipt_as_a_PDF()
    {
        var app = StartList();

        await Click(app, () => app.Find("#payments-table-card tbody tr[data-id] button[aria-label=Actions]"));
        await Click(app, () => app.Find("#payments-table-card tbody tr[data-id] a[data-action=download]"));

        // Assigned inside the polled lambda, so it keeps the invocation from the attempt that
        // succeeded.
        JSRuntimeInvocation download = default;
        app.WaitForAssertion(() => download = JSInterop.VerifyInvoke("EpsPdfMakeComponent.download"), Wait);
        Assert.Equal("Cosmote bill 12/2026_08-12-2026.pdf", download.Arguments[1]);
        var document = JsonSerializer.Serialize(download.Arguments[0]);
        foreach (var printed in new[] { "MARINOU ELENI", "GR4009305500000007720019944", "RF1532018000000170000090", Euro(32.90m), Euro(0.60m), Euro(33.50m), "CLR2026120800027" })
            Assert.Contains(JsonSerializer.Serialize(printed)[1..^1], document);
    }
}
