/*
 * Tests the debts list page against the active user's debts from MyDebts. It covers paging of 25
 * rows with the oldest year first, the service and status filters with Apply and Reset, and
 * opening a debt by its link or its view action. Rows are identified by debt Id through RowIds and
 * Row.
 */
using Bunit;
using Common.Shared.AccServices.Enums.Debt;
using Common.Shared.Scrapers.Enums.Keao;

namespace QuateNor.Tests.Debts;

public class ListTests : DebtsTest
{
    [Fact]
    public void The_list_shows_the_open_debts_oldest_year_first_25_a_page()
    {
        // Only open debts are expected, since the list starts filtered to them.
        var open = MyDebts().Where(d => d.Status == RegulatedStatus.Open).ToList();
        var app = Open("/debts/list");

        app.WaitForAssertion(() =>
        {
            var ids = RowIds(app);
            Assert.Equal(25, ids.Count);
            Assert.All(ids, id => Assert.Contains(open, d => d.Id.ToString() == id));
            // The fourth cell, index 3, holds the year; the first row must carry the lowest year
            // among the open debts.
            Assert.Equal(open.Min(d => d.Year).ToString(), Row(app, Guid.Parse(ids[0])).Children[3].TextContent.Trim());
            Assert.Contains($"of {open.Count} entries", app.Find(".dataTables_info").TextContent);
        }, Wait);

        // The selector covers both pager markups the table may render.
        app.Find("li.next a, li.next .page-link").Click();
        // The second page holds the remainder, so the seed needs between 26 and 50 open debts for
        // both assertions to hold.
        app.WaitForAssertion(() => Assert.Equal(open.Count - 25, RowIds(app).Count), Wait);
    }

    [Fact]
    public void The_service_and_status_filters_apply_and_reset_puts_back_the_open_debts()
    {
        var debts = MyDebts();
        var app = Open("/debts/list");
        var fines = debts.Where(d => d.Type == DebtType.FinesDebt && d.Status == RegulatedStatus.Open).Select(d => d.Id.ToString()).ToList();

        Pick(app, "#debts-list-fmenu .mb-10:nth-of-type(1)", "FinesDebt");
        Button(app, "#debts-list-fmenu", "Apply");
        app.WaitForAssertion(() =>
        {
            // Both sides are sorted, so only the set of rows is compared, not their order.
            Assert.Equal(fines.OrderBy(x => x), RowIds(app).OrderBy(x => x));
            // The toolbar button drops its light class while a filter is active and gets
            // light-primary back on reset.
            Assert.DoesNotContain("light", app.Find("#kt_app_toolbar button").ClassName);
        }, Wait);

        // The status filter is added on top of the service filter still picked.
        Pick(app, "#debts-list-fmenu .mb-10:nth-of-type(2)", "Paid");
        Button(app, "#debts-list-fmenu", "Apply");
        var paidFines = debts.Where(d => d.Type == DebtType.FinesDebt && d.Status == RegulatedStatus.Paid).Select(d => d.Id.ToString()).ToList();
        app.WaitForAssertion(() => Assert.Equal(paidFines, RowIds(app)), Wait);

        Button(app, "#debts-list-fmenu", "Reset");
        app.WaitForAssertion(() =>
        {
            Assert.Contains($"of {debts.Count(d => d.Status == RegulatedStatus.Open)} entries", app.Find(".dataTables_info").TextContent);
            Assert.Contains("light-primary", app.Find("#kt_app_toolbar button").ClassName);
        }, Wait);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void A_debt_opens_on_the_view_page_from_its_description_or_its_action(bool byLink)
    {
        // The open debt with the lowest year, so it is among the rows shown first.
        var debt = MyDebts().Where(d => d.Status == RegulatedStatus.Open).OrderBy(d => d.Year).First();
        var app = Open("/debts/list");

        if (byLink)
            app.WaitForAssertion(() => Row(app, debt.Id).QuerySelector("a[href^='/debts/view']")!.Click(), Wait);
        else
            Action(app, debt.Id, "view");

        // A debt opens with status=2 in the query whichever way it is opened.
        app.WaitForAssertion(() => Assert.EndsWith($"/debts/view?debtId={debt.Id}&status=2", Navigation.Uri), Wait);
        app.WaitForAssertion(() => Assert.Contains(debt.Description, app.Find("#ContactList-CardBody-Debt-Id").TextContent), Wait);
    }
}
