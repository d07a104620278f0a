/*
 * Tests the dashboard notice and the obligations card. The notice tests check that an unread
 * dashboard notification shows and that closing it marks it read in Store. They also check that it
 * stays hidden after leaving the dashboard and coming back. The card tests compare the header
 * total and per-category rows with sums over Open for each period mode. They also check the header
 * colour when only one obligation is left with different due dates, and follow a category link to
 * its overview page.
 */
using Bunit;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.Notification;
using Metronic.Enums;
using QuateNor.Server.Store;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Models.EBills;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Dashboard;

public class NoticeAndCardTests : DashboardTest
{
    /// <summary>
    /// Read afresh from Store on every access, so it reflects whether closing the notice was
    /// written back.
    /// </summary>
    private bool NoticePending => Store.Read(d => d.Notifications.Any(n => n.TaxpayerId == ActiveTaxpayer && n.Kind == NotificationKind.DashboardNotification && !n.IsRead));

    [Fact]
    public async Task The_pending_notice_shows_and_closing_it_marks_it_read_for_good()
    {
        // Precondition: the seed holds one unread dashboard notification for the active taxpayer.
        Assert.True(NoticePending);
        var app = OpenDashboard(".notice");
        Assert.Contains("Year-end closing", app.Find(".notice").TextContent);

        app.Find(".notice .btn-icon").Click();

        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".notice")), Wait);
        Assert.False(NoticePending);
        // Back on the dashboard later, the notice stays closed.
        Assert.Null(await TenantState.HasDashboardNotification.WaitAsync(Wait));
        // Moving to an unknown route and waiting for the card to disappear makes sure the
        // dashboard was really left before it is opened again.
        Navigation.NavigateTo("/not-found");
        app.WaitForAssertion(() => Assert.Empty(app.FindAll("#CardWidget1")), Wait);
        Navigation.NavigateTo("/");
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll(CardLoaded)), Wait);
        Assert.Empty(app.FindAll(".notice"));
    }

    [Fact]
    public void Without_a_pending_notice_none_shows()
    {
        // Marks every notification read, for all taxpayers, so nothing can show.
        Store.Write(d => d.Notifications.ForEach(n => n.IsRead = true));
        var app = OpenDashboard(CardLoaded);
        Assert.Empty(app.FindAll(".notice"));
    }

    [Fact]
    public void The_card_sums_the_open_obligations_per_category_for_each_period()
    {
        var app = OpenDashboard(CardLoaded);
        // (mode, months from now or null for overdue, title)
        var periods = new (string Mode, int? Month, string Title)[]
        {
            ("current", 0, $"{LocalResources.sObligations} {DateTime.Today:MMMM}"),
            ("previous", -1, $"{LocalResources.sObligations} {DateTime.Today.AddMonths(-1):MMMM}"),
            ("next", 1, $"{LocalResources.sObligations} {DateTime.Today.AddMonths(1):MMMM}"),
            ("overdue", null, $"{LocalResources.sObligations} {LocalResources.sDebtsAreOverdue}"),
        };
        // All modes run on one rendered app in turn; current is the starting mode, so it needs no
        // pick.
        foreach (var (mode, month, title) in periods)
        {
            if (mode != "current")
                PickMode(app, "#CardWidget1 button.btn", "obligations-select-mode", mode);
            // A null month means overdue, any due date before today; otherwise InMonth takes the
            // offset in months from now.
            var open = Open.Where(o => month is { } m ? InMonth(o.DueDate, m) : o.DueDate.Date < DateTime.Today).ToList();
            // Expected rows are categories in ascending order with Money of their summed Left, so
            // two EFKA rows with 100 and 50 left give one row with Money(150).
            var expected = open.GroupBy(o => o.Category).OrderBy(g => g.Key)
                .Select(g => (g.Key.GetDisplayName(), Money(g.Sum(o => o.Left)))).ToList();
            // Guards against a period with no data passing trivially.
            Assert.NotEmpty(expected);
            app.WaitForAssertion(() =>
            {
                Assert.Contains(title, Header(app).TextContent);
                Assert.Contains(Money(open.Sum(o => o.Left)), Header(app).TextContent);
                Assert.Equal(expected, CardRows(app));
            }, Wait);
        }
    }

    /// <summary>Leaves the main user one open obligation (days from today, or none), then reads the header's colour.</summary>
    [Theory]
    [InlineData(-1, BackgroundColor.Danger)]
    [InlineData(1, BackgroundColor.Warning)]
    [InlineData(10, BackgroundColor.Primary)]
    [InlineData(null, BackgroundColor.Success)]
    public void The_header_colour_follows_the_total_and_the_earliest_due_date(int? days, BackgroundColor expected)
    {
        // When days is null this date is never used, since no obligation is left open.
        var due = DateTime.Today.AddDays(days ?? 0);
        Store.Write(d =>
        {
            // Every installment and bill of the taxpayer is marked paid first, so at most the one
            // reopened below counts.
            foreach (var i in d.DebtInstallments.Where(i => i.TaxpayerId == ActiveTaxpayer))
                i.Status = DebtInstallmentStatus.Paid;
            foreach (var b in d.SupplierBills.Where(b => b.TaxpayerId == ActiveTaxpayer))
                b.Status = BillStatus.Paid;
            if (days is not null)
            {
                // Reopens the first installment that still has an unpaid remainder and moves its
                // due date to the chosen day.
                var left = d.DebtInstallments.First(i => i.TaxpayerId == ActiveTaxpayer && i.Amount > i.PaidAmount);
                left.Status = DebtInstallmentStatus.Pending;
                left.DueDate = new DateTimeOffset(due);
            }
        });
        var app = OpenDashboard(CardLoaded);
        // Picks the mode that shows that date: a negative offset is overdue, otherwise current if
        // still in this month, else next, so 10 days near month end lands in next; a null days
        // compares as not below zero and today is in this month, so it stays current.
        var mode = days < 0 ? "overdue" : InMonth(due, 0) ? "current" : "next";
        if (mode != "current")
            PickMode(app, "#CardWidget1 button.btn", "obligations-select-mode", mode);

        // The description of the expected colour must appear among the header's classes.
        app.WaitForAssertion(() => Assert.Contains(Metronic.Extensions.EnumExtensions.GetDescription(expected), Header(app).ClassList), Wait);
        // With nothing left, the card shows the no-debts image; otherwise it has exactly the one
        // reopened row.
        if (days is null)
            Assert.NotNull(app.Find("#CardWidget1 img[src='media/logos/noDebts.png']"));
        else
            Assert.Single(CardRows(app));
    }

    [Theory]
    [InlineData(DebtCategory.Bills, "ebills/overview")]
    [InlineData(DebtCategory.EFKA, "debts/overview")]
    public void A_category_links_to_its_overview(DebtCategory category, string page)
    {
        var app = OpenDashboard(CardLoaded);
        // The link is found by the category's display name within the card's list.
        Click(app, "#CardWidget1 .scroll-y a", category.GetDisplayName());
        app.WaitForAssertion(() => Assert.Equal(page, Navigation.ToBaseRelativePath(Navigation.Uri)), Wait);
    }
}
