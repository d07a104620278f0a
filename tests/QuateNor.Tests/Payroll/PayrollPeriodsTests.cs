/*
 * Tests the payroll periods page against the test store. Each test starts the signed-in app on the
 * page, reads the active taxpayer's periods from the store and compares them with the body rows of
 * the rendered data table. Periods gives the expected order, latest period date first, optionally
 * narrowed by a predicate. Rows flattens the table into what a user reads: a year's group row
 * yields its year and a period row yields its first cell. Assertions wait on the info line or the
 * rows, because the table fills in after the page renders.
 */
using System.Globalization;
using Bunit;
using QuateNor.Client;

namespace QuateNor.Tests.Payroll;

public class PayrollPeriodsTests : PayrollTest
{
    private const string Route = "/payroll/payrollperiods";

    /// <summary>
    /// Formats an amount the way the table shows money: two decimals with the current culture's
    /// separators, then a euro sign. In en-US, 1234.5 becomes "1,234.50 €".
    /// </summary>
    private static string Euro(decimal amount) => $"{amount.ToString("N2", CultureInfo.CurrentCulture)} €";

    /// <summary>The main user's periods of the store, newest first: year and name.</summary>
    private List<(int Year, string Text)> Periods(Func<Server.Store.PayrollPeriod, bool>? where = null) => Store.Read(d => d.PayrollPeriods
        .Where(p => p.TaxpayerId == ActiveTaxpayer && (where?.Invoke(p) ?? true)).OrderByDescending(p => p.HrmPeriodDate)
        .Select(p => (p.Year, p.HrmPeriodText)).ToList());

    /// <summary>The texts of the table's body rows: a year's group row, or the cells of a period.</summary>
    private static List<string> Rows(IRenderedComponent<App> app) =>
        app.FindAll(".dataTable tbody tr").Select(r => r.ClassList.Contains("dtrg-group") ? r.TextContent.Trim() : r.QuerySelector("td")!.TextContent.Trim()).ToList();

    [Fact]
    public void The_table_groups_the_periods_by_year_newest_first_with_the_totals_of_their_receipts()
    {
        var app = StartSignedIn(Route);
        var periods = Periods();

        // The info line has to count all of the taxpayer's periods while showing only ten, so the
        // store must hold at least ten of them.
        app.WaitForAssertion(() => Assert.Equal($"Showing 1 to 10 of {periods.Count} entries", Info(app)), Wait);
        var expected = new List<string>();
        // Periods come newest first, so each year is added once, just before its first period. For
        // 2026 July, 2026 June and 2025 December, the expected rows are 2026, July, June, 2025,
        // December.
        foreach (var (year, text) in periods.Take(10))
        {
            if (!expected.Contains(year.ToString()))
                expected.Add(year.ToString());
            expected.Add(text);
        }
        Assert.Equal(expected, Rows(app));

        // The newest period's totals are the sums of its receipts; the cost adds the employer's contributions.
        var receipts = Store.Read(d =>
        {
            var newest = d.PayrollPeriods.Where(p => p.TaxpayerId == ActiveTaxpayer).MaxBy(p => p.HrmPeriodDate)!;
            return d.PayrollReceipts.Where(r => r.PayrollPeriodId == newest.Id).ToList();
        });
        // The data-id attribute skips the group rows, so Find returns the first period row, which
        // is the newest period.
        var cells = app.Find(".dataTable tbody tr[data-id]").QuerySelectorAll("td").Select(c => c.TextContent).ToList();
        // Cell 0 holds the period's name. Only money cells 1, 2, 3, 7 and 8 are checked; the cells
        // between them are not.
        Assert.Equal(Euro(receipts.Sum(r => r.TotalEarnings)), cells[1]);
        Assert.Equal(Euro(receipts.Sum(r => r.InsuranceContributions + r.EmployerContributions)), cells[2]);
        Assert.Equal(Euro(receipts.Sum(r => r.FmyContributions)), cells[3]);
        Assert.Equal(Euro(receipts.Sum(r => r.BalancePayment)), cells[7]);
        Assert.Equal(Euro(receipts.Sum(r => r.TotalEarnings + r.EmployerContributions)), cells[8]);
    }

    [Fact]
    public void The_year_and_period_filters_narrow_the_table_and_reset_clears_them()
    {
        var app = StartSignedIn(Route);
        app.WaitForAssertion(() => Assert.Contains($"of {Periods().Count} entries", Info(app)), Wait);

        // The toolbar button opens the filter menu. In it, list 0 holds the years and list 1 the
        // periods.
        app.Find(".card-toolbar > button").Click();
        Pick(app, 0, "2025");
        Click(app, ".menu-sub-dropdown.show button", "Apply");
        app.WaitForAssertion(() => Assert.Equal(["2025", .. Periods(p => p.Year == 2025).Select(p => p.Text)], Rows(app)), Wait);
        // While a filter is applied the toolbar button takes its warning style; after reset it is
        // secondary again.
        Assert.Contains("warning", app.Find(".card-toolbar > button").ClassName);

        app.Find(".card-toolbar > button").Click();
        // The year is cleared first, so July applies across all years and each year with a July
        // shows its group row and that July.
        Clear(app, 0);
        Pick(app, 1, "July");
        Click(app, ".menu-sub-dropdown.show button", "Apply");
        app.WaitForAssertion(() => Assert.Equal(["2026", "July", "2025", "July"], Rows(app)), Wait);

        app.Find(".card-toolbar > button").Click();
        Click(app, ".menu-sub-dropdown.show button", "Reset");
        app.WaitForAssertion(() =>
        {
            Assert.Contains($"of {Periods().Count} entries", Info(app));
            Assert.Contains("secondary", app.Find(".card-toolbar > button").ClassName);
        }, Wait);
    }
}
