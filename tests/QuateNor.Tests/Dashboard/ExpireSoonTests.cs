using Bunit;

namespace QuateNor.Tests.Dashboard;

public class ExpireSoonTests : DashboardTest
{
    [Fact]
    public void The_list_shows_this_months_open_obligations_or_all_of_them_by_due_date()
    {
        var app = OpenDashboard(ListLoaded);
        var current = Open.Where(o => InMonth(o.DueDate, 0)).OrderBy(o => o.DueDate).ThenBy(o => o.Title).ToList();
        app.WaitForAssertion(() => Assert.Equal(current.Count, ListTitles(app).Count), Wait);
        Assert.Equal(Money(current[0].Left), app.Find("#ListWidget6 .scroll-y a.base").TextContent.Replace("€", "").Trim());

        PickMode(app, "#ListWidget6 .position-relative > button", "obligations-expire-soon-select-mode", "all");

        var all = Open.OrderBy(o => o.DueDate).ToList();
        app.WaitForAssertion(() => Assert.Equal(all.Count, ListTitles(app).Count), Wait);
        Assert.True(all.Count > current.Count);
        // The overdue ones come first, on the light band with a danger subtitle.
        Assert.True(all[0].DueDate.Date < DateTime.Today);
        Assert.Contains("danger", app.Find("#ListWidget6 .scroll-y .badge").ClassName);
    }

    [Theory]
    [InlineData(true, "debts/view?debtId={0}&status=2")]
    [InlineData(false, "ebills/providers/view?contractId={0}")]
    public void A_title_links_to_its_debt_or_supply(bool isDebt, string page)
    {
        var app = OpenDashboard(ListLoaded);
        var row = Open.Where(o => InMonth(o.DueDate, 0) && o.IsDebt == isDebt).MinBy(o => o.DueDate)!;

        Click(app, "#ListWidget6 .scroll-y a.block", row.Title);

        app.WaitForAssertion(() => Assert.Equal(string.Format(page, row.Id), Navigation.ToBaseRelativePath(Navigation.Uri)), Wait);
    }
}
