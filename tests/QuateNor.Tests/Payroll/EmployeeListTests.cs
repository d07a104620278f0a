/*
 * Tests the payroll employee list for the active taxpayer: name order and paging, search, the
 * branch and status filters, opening an employee, reloading after a live sync, and the redirect
 * when credentials are missing. Expected values are read from the same store the server uses,
 * through Employees and Store.Read, so the assertions follow the seeded data instead of fixed
 * counts. Each test starts signed in on the route and waits for the first page before it
 * interacts.
 */
using Bunit;
using Common.Shared.AccServices.Enums.TaxPayer;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Payroll;

public class EmployeeListTests : PayrollTest
{
    private const string Route = "/payroll/employees/list";

    [Fact]
    public void The_list_shows_the_active_employees_by_name_with_their_branch_25_a_page()
    {
        var app = StartSignedIn(Route);
        var active = Employees(active: true);

        // The total in the info text equals the number of active employees, so inactive ones are
        // left out until a filter includes them.
        app.WaitForAssertion(() => Assert.Equal($"Showing 1 to 25 of {active.Count} entries", Info(app)), Wait);
        Assert.Equal(active.Take(25), Column(app, 0));
        var branches = Store.Read(d => d.Employees.Where(e => e.TaxpayerId == ActiveTaxpayer).ToDictionary(e => e.FullName, e => e.BranchNumber));
        // A branch number of 0 is shown as the headquarters label; any other number is shown as
        // the branch label followed by it, e.g. 2 gives the branch word and "2".
        Assert.Equal(Column(app, 0).Select(name => branches[name] == 0 ? LocalResources.sHeadquarters : $"{LocalResources.sBranch} {branches[name]}"), Column(app, 3));
        // Makes sure the page contains a zero-branch row, so the headquarters case is actually
        // exercised.
        Assert.Contains(LocalResources.sHeadquarters, Column(app, 3));

        app.Find(".pagination .next button").Click();
        // Comparing the second page with Skip(25) requires every remaining active employee to fit
        // on it.
        app.WaitForAssertion(() => Assert.Equal(active.Skip(25), Column(app, 0)), Wait);
    }

    [Fact]
    public void Search_finds_by_name_or_tin_among_the_employees_of_the_filter()
    {
        var app = StartSignedIn(Route);
        app.WaitForAssertion(() => Assert.Equal(25, Column(app, 0).Count), Wait);
        var search = app.Find(".card-title input");

        search.Input("papad");
        search.KeyUp("d");
        // The lowercase text matches names stored in capitals.
        app.WaitForAssertion(() => Assert.Equal(Employees(true, e => e.FullName.Contains("PAPAD")), Column(app, 0)), Wait);
        // Matching inactive employees exist, so their absence from the result shows the search
        // stays within the current status filter.
        Assert.NotEmpty(Employees(false, e => e.FullName.Contains("PAPAD")));

        app.Find(".card-title input").Input("101000003");
        app.Find(".card-title input").KeyUp("3");
        // Column 1 holds the TIN; searching a full TIN leaves exactly one row.
        app.WaitForAssertion(() => Assert.Equal(["101000003"], Column(app, 1)), Wait);
    }

    [Fact]
    public void The_branch_and_status_filters_apply_together_and_reset_to_the_active_employees()
    {
        var app = StartSignedIn(Route);
        app.WaitForAssertion(() => Assert.Equal(25, Column(app, 0).Count), Wait);

        app.Find(".card-toolbar > button").Click();
        Pick(app, 0, "Retail shop");
        Clear(app, 1);
        Click(app, ".menu-sub-dropdown.show button", "Apply");

        // With the status select cleared, active and inactive employees of branch 2 are shown
        // together, sorted case-insensitively in the current culture.
        var retail = Employees(true, e => e.BranchNumber == 2).Concat(Employees(false, e => e.BranchNumber == 2)).Order(StringComparer.CurrentCultureIgnoreCase);
        app.WaitForAssertion(() =>
        {
            Assert.Equal(retail, Column(app, 0));
            Assert.Contains("light", app.Find(".card-toolbar > button").ClassName);
        }, Wait);

        app.Find(".card-toolbar > button").Click();
        Pick(app, 1, LocalResources.sInactiveEmployees);
        Click(app, ".menu-sub-dropdown.show button", "Apply");
        // The branch choice is kept from the previous Apply; only the status changes here.
        app.WaitForAssertion(() => Assert.Equal(Employees(false, e => e.BranchNumber == 2), Column(app, 0)), Wait);

        app.Find(".card-toolbar > button").Click();
        Click(app, ".menu-sub-dropdown.show button", "Reset");
        app.WaitForAssertion(() =>
        {
            // Reset returns to the first page of active employees in every branch.
            Assert.Equal(Employees(true).Take(25), Column(app, 0));
            Assert.Contains("secondary", app.Find(".card-toolbar > button").ClassName);
        }, Wait);
    }

    [Fact]
    public void An_employee_opens_from_the_name_or_the_row_menu_with_the_status_in_the_address()
    {
        var app = StartSignedIn(Route);
        var id = Store.Read(d => d.Employees.First(e => e.FullName == "PAPADAKI KATERINA").Id);
        app.WaitForAssertion(() => app.Find($"tr[data-id='{id}'] a").Click(), Wait);
        // status=0 in the address marks an active employee; a left one gets status=1.
        app.WaitForAssertion(() => Assert.EndsWith($"/payroll/employees/view?employeeId={id}&status=0", Navigation.Uri), Wait);
        WaitForSelection(app, "PAPADAKI KATERINA");

        // A left employee, through the row menu, after the status filter is cleared.
        var leftName = Employees(false)[0];
        var left = Store.Read(d => d.Employees.First(e => e.FullName == leftName).Id);
        Navigation.NavigateTo(Route);
        app.WaitForAssertion(() => app.Find(".card-toolbar > button").Click(), Wait);
        // Clearing the status filter makes left employees appear in the list.
        Clear(app, 1);
        Click(app, ".menu-sub-dropdown.show button", "Apply");
        app.WaitForAssertion(() => app.Find($"tr[data-id='{left}'] button[aria-label=Actions]").Click(), Wait);
        Click(app, $"tr[data-id='{left}'] .menu-link", LocalResources.sEmployeeView);
        app.WaitForAssertion(() => Assert.EndsWith($"/payroll/employees/view?employeeId={left}&status=1", Navigation.Uri), Wait);
        WaitForSelection(app, leftName);
    }

    [Fact]
    public async Task A_payroll_sync_shows_pending_in_the_breadcrumb_then_reloads_the_list_with_what_it_read()
    {
        var app = StartSignedIn(Route);
        // The sign-in's auto sync has reported over the hub: the client is in its tenant's group.
        app.WaitForAssertion(() =>
        {
            Assert.Equal(25, Column(app, 0).Count);
            Assert.True(SyncLogs.Single(l => l.SyncType == SyncType.SonicLedgers).EndDate > DateTimeOffset.Now.AddMinutes(-1));
        }, Wait);
        // RunContinuationsAsynchronously stops SetResult from running the sync step's continuation
        // on the test thread.
        var release = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        var sync = Server.Services.GetRequiredService<SyncRunner>().Start(ActiveTaxpayer, new SyncStep(SyncType.RegisterPayroll, async context =>
        {
            // The step blocks until it is released, so the pending breadcrumb can be observed
            // while the sync is still running.
            await release.Task;
            context.Store.Write(d => d.Employees.Add(new Employee { Id = Guid.NewGuid(), TaxpayerId = ActiveTaxpayer, FullName = "AARONIDIS ALEXIS", Tin = "101000099", BranchNumber = 1 }));
        }));
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sPendingSync, app.Find(".breadcrumb").TextContent), Wait);
        release.SetResult();
        await sync;

        app.WaitForAssertion(() =>
        {
            // The added employee's name begins with "AA" and so sorts first, which proves the list
            // reloaded with the new data.
            Assert.Equal("AARONIDIS ALEXIS", Column(app, 0)[0]);
            Assert.DoesNotContain(LocalResources.sPendingSync, app.Find(".breadcrumb").TextContent);
        }, Wait);
    }

    [Fact]
    public void Without_the_insurance_credentials_the_list_sends_the_user_to_the_payroll_start()
    {
        // Removing only this taxpayer's Ika credentials is enough to trigger the redirect.
        Store.Write(d => d.Credentials.RemoveAll(c => c.TaxpayerId == ActiveTaxpayer && c.Source == Common.Shared.AccServices.Enums.Taxpayer.EServiceType.Ika));
        var app = StartSignedIn(Route);

        app.WaitForAssertion(() =>
        {
            Assert.EndsWith("/payroll/start", Navigation.Uri);
            Assert.Contains(LocalResources.sPayrollStartPageMessage, app.Markup);
        }, Wait);
    }
}
