/*
 * Drives the e-bills list page for the main taxpayer through the rendered app and checks it
 * against the store. Each test opens the list, computes the expected bills straight from the store
 * data, then compares entry counts, row order, payment links, and search or filter results. The
 * helpers share the rendered app and the store the base class provides. Every check waits, since
 * the page fills its table after the first render.
 */
using AngleSharp.Dom;
using Bunit;
using QuateNor.Client;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.EBills;

public class BillsTests : EBillsTest
{
    private IRenderedComponent<App> OpenBills()
    {
        var app = Open(Main, "/ebills/bills");
        // Tests start only once at least one row with a data-id is present, so a taxpayer with no
        // bills due this month would time out here.
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("#bills-list-table-card tbody tr[data-id]")), Wait);
        return app;
    }

    /// <summary>The taxpayer's bills that pass a test, as the store holds them.</summary>
    private List<SupplierBill> BillsWhere(Func<SupplierBill, string, bool> test) => Store.Read(d => d.SupplierBills
        .Select(b => (Bill: b, Contract: d.SupplierContracts.FirstOrDefault(c => c.TaxpayerId == Main && c.SupplyId == b.SupplyId)))
        .Where(x => x.Contract is not null && test(x.Bill, x.Contract.Company.ToString())).Select(x => x.Bill).ToList());

    /// <summary>
    /// Matches the calendar year and month of the current local time, not a rolling 30-day window.
    /// </summary>
    private static bool DueThisMonth(SupplierBill b) => b.DueDate.Year == DateTimeOffset.Now.Year && b.DueDate.Month == DateTimeOffset.Now.Month;

    /// <summary>
    /// Reads the table's info line, such as "Showing 1 to 10 of 14 entries", and waits until it
    /// reports the given total rather than the number of rows on the current page.
    /// </summary>
    private static void Entries(IRenderedComponent<App> app, int count) =>
        app.WaitForAssertion(() => Assert.Contains($"of {count} entries", app.Find("#bills-list-table-card .dataTables_info").TextContent), Wait);

    private static IEnumerable<IElement> Rows(IRenderedComponent<App> app) => app.FindAll("#bills-list-table-card tbody tr[data-id]");

    [Fact]
    public void The_list_shows_the_bills_due_this_month_latest_due_first()
    {
        var app = OpenBills();

        var due = BillsWhere((b, _) => DueThisMonth(b));
        Entries(app, due.Count);
        // The first row must carry the latest due date, formatted as the grid shows it, so the
        // default order is due date descending.
        Assert.Contains(due.Max(b => b.DueDate).ToString("dd/MM/yyyy"), Rows(app).First().TextContent);

        // Only a bill that is neither pending nor paid, with something left to pay, offers a payment.
        var payable = due.Where(b => b.Status is not (BillStatus.Pending or BillStatus.Paid) && b.Amount > b.PaidAmount).Select(b => b.Id.ToString()).ToHashSet();
        // Each row has the payment link exactly when its bill is payable: a bill with Amount 50
        // and PaidAmount 50 gets none, whatever its status.
        Assert.All(Rows(app), r => Assert.Equal(payable.Contains(r.GetAttribute("data-id")!), r.QuerySelector("a[data-action=EvreRel]") is not null));
        // Without this check the test would also pass when no row was payable and none offered
        // payment.
        Assert.Contains(Rows(app), r => payable.Contains(r.GetAttribute("data-id")!));
    }

    [Fact]
    public void The_search_narrows_the_list()
    {
        var app = OpenBills();

        // Key-up, input and a second key-up are fired on the search box in turn, the events a
        // typed search raises.
        app.Find("#bills-list-table-card .card-title input").KeyUp("Zenith");
        app.Find("#bills-list-table-card .card-title input").Input("Zenith");
        app.Find("#bills-list-table-card .card-title input").KeyUp("h");

        // The expected count keeps the default this-month period and adds the company match.
        Entries(app, BillsWhere((b, company) => DueThisMonth(b) && company == "Zenith").Count);
        Assert.All(Rows(app), r => Assert.Contains("Zenith", r.TextContent));
    }

    [Fact]
    public void The_filter_menu_applies_a_provider_and_resets_to_this_month()
    {
        var app = OpenBills();
        var thisMonth = BillsWhere((b, _) => DueThisMonth(b)).Count;

        Click(app, "#bills-list-table-card button", "Filter");
        Click(app, "#bills-fmenu .select2-selection");
        Click(app, "#bills-fmenu .select2-results__option", "DEI");
        // No due-date period: every DEI bill.
        app.FindAll("#bills-fmenu .select2-selection__clear").Last().Click();
        Click(app, "#bills-fmenu button", "Apply");
        Entries(app, BillsWhere((_, company) => company == "DEI").Count);

        Click(app, "#bills-list-table-card button", "Filter");
        Click(app, "#bills-fmenu button", "Reset");
        // Reset brings back the this-month default, so the count taken before filtering applies
        // again.
        Entries(app, thisMonth);
    }
}
