/*
 * Exercises the payroll employee view, which lists the employees in a left column (.col-xl-4) and
 * shows the selected employee's tabbed details in a right pane (.col-xl-8). Tests open it with or
 * without employeeId and status in the query. They check the initial selection, the Active / All
 * employees select, the personal and work tabs, e-mail editing, the receipts tab, opening receipt
 * PDFs and e-mailing receipts through the wizard modal. Expected values come from the store
 * through Employee and NewestReceipt. Sent mail is observed through the server's Outbox messages.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Payroll;

public class EmployeeViewTests : PayrollTest
{
    private const string Route = "/payroll/employees/view";

    /// <summary>
    /// Matches on the active taxpayer as well as the full name, so same-named employees of other
    /// taxpayers are never picked; First throws when no one matches.
    /// </summary>
    private Employee Employee(string name) => Store.Read(d => DataStore.Copy(d.Employees.First(e => e.TaxpayerId == ActiveTaxpayer && e.FullName == name)));

    /// <summary>
    /// Names in the order the contact list shows them; only rows with a data-id count.
    /// </summary>
    private static List<string> Contacts(IRenderedComponent<App> app) =>
        app.FindAll(".col-xl-4 tbody tr[data-id] span.fs-6").Select(s => s.TextContent.Trim()).ToList();

    /// <summary>
    /// Find throws until some row has the selected class, so this can be polled inside
    /// WaitForAssertion.
    /// </summary>
    private static string Selected(IRenderedComponent<App> app) => app.Find(".col-xl-4 tbody tr.selected span.fs-6").TextContent.Trim();

    private static IElement Pane(IRenderedComponent<App> app) => app.Find(".col-xl-8");

    /// <summary>The detail pane's value of a field, by its title, in the pane with that id.</summary>
    private static string Detail(IRenderedComponent<App> app, string pane, string title) =>
        app.Find($"#{pane}").QuerySelectorAll(".d-flex.flex-column").First(d => d.Children[0].TextContent.Trim() == title).Children[1].TextContent.Trim();

    /// <summary>Picks an item of the toolbar's Active / All employees select.</summary>
    private static void PickStatus(IRenderedComponent<App> app, string item)
    {
        // Waits until the select2 reports aria-disabled as false before opening it and clicking
        // the item.
        app.WaitForAssertion(() => Assert.Equal("false", app.Find("#kt_app_toolbar .select2-selection").GetAttribute("aria-disabled")), Wait);
        app.Find("#kt_app_toolbar .select2-selection").Click();
        Click(app, "#kt_app_toolbar .select2-results__option", item);
    }

    /// <summary>Opens an employee's receipts tab and waits for its rows.</summary>
    private IRenderedComponent<App> StartOnReceipts(string name)
    {
        // status=0 opens the employee among the active employees only.
        var app = StartSignedIn($"{Route}?employeeId={Employee(name).Id}&status=0");
        WaitForSelection(app, name);
        Click(app, ".col-xl-8 .nav-link", LocalResources.sPaymentReceipts);
        // Receipt rows arrive after the tab is shown, so the helper returns only once at least one
        // is rendered.
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("#paymentReceipts tbody tr[data-id]")), Wait);
        return app;
    }

    /// <summary>Clicks an action of a receipt's row menu.</summary>
    private static void ReceiptAction(IRenderedComponent<App> app, Guid receipt, string action)
    {
        // Each step is polled because the menu link exists only after its Actions button has been
        // clicked.
        app.WaitForAssertion(() => app.Find($"#paymentReceipts tr[data-id='{receipt}'] button[aria-label=Actions]").Click(), Wait);
        app.WaitForAssertion(() => app.Find($"#paymentReceipts tr[data-id='{receipt}'] .menu-link[data-action={action}]").Click(), Wait);
    }

    /// <summary>The main user's newest receipt of an employee.</summary>
    private Guid NewestReceipt(Guid employee) => Store.Read(d => d.PayrollReceipts.Where(r => r.EmployeeId == employee)
        .OrderByDescending(r => d.PayrollPeriods.First(p => p.Id == r.PayrollPeriodId).HrmPeriodDate).First().Id);

    [Fact]
    public void The_view_selects_the_first_active_employee_and_shows_the_personal_and_work_tabs()
    {
        var app = StartSignedIn(Route);
        var active = Employees(active: true);
        var first = Employee(active[0]);

        WaitForSelection(app, first.FullName);
        app.WaitForAssertion(() =>
        {
            Assert.Equal(active, Contacts(app));
            Assert.Contains(first.AMKA, Pane(app).TextContent);
        }, Wait);
        // The identity document is shown as the number followed by its type in parentheses.
        Assert.Equal($"{first.IdentityNumber} ({first.IdentityType})", Detail(app, "personalInfo", LocalResources.sIdentificationDocument));
        Assert.Equal(first.MaritalStatus, Detail(app, "personalInfo", LocalResources.sMaritalStatus));
        // The personal tab is shown first; the work tab stays hidden with d-none until its link is
        // clicked.
        Assert.Contains("d-none", app.Find("#workDetails").ClassName);

        Click(app, ".col-xl-8 .nav-link", LocalResources.sWorkInfo);
        app.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("d-none", app.Find("#workDetails").ClassName);
            Assert.Contains("d-none", app.Find("#personalInfo").ClassName);
        }, Wait);
        Assert.Equal(first.Specialty, Detail(app, "workDetails", LocalResources.sSpecialty));
        // A stored "FullTime" is shown as "Full time"; any other value is shown as "Part time".
        Assert.Equal(first.WorkRelationship == "FullTime" ? "Full time" : "Part time", Detail(app, "workDetails", LocalResources.sWorkRelationship));
        Assert.Equal(first.HireDate!.Value.ToString("dd/MM/yyyy"), Detail(app, "workDetails", LocalResources.sHireDate));
    }

    [Theory]
    [InlineData("PAPADAKI KATERINA", true)]
    [InlineData("XENOS GIORGOS", false)]
    public void An_employee_opened_from_the_list_is_selected_among_the_employees_its_status_allows(string name, bool active)
    {
        var app = StartSignedIn($"{Route}?employeeId={Employee(name).Id}&status={(active ? 0 : 1)}");
        // With status=1 the list holds every employee, active and left together, sorted
        // case-insensitively in the current culture; with status=0 it holds the active employees
        // only.
        var shown = active ? Employees(true) : Employees(true).Concat(Employees(false)).Order(StringComparer.CurrentCultureIgnoreCase).ToList();

        WaitForSelection(app, name);
        app.WaitForAssertion(() =>
        {
            Assert.Equal(shown, Contacts(app));
            Assert.Contains(Employee(name).Tin, Pane(app).TextContent);
        }, Wait);
        // The toolbar select shows the status label that matches the address.
        Assert.Equal(active ? LocalResources.sActiveEmployees : LocalResources.sAllEmployees, app.Find("#kt_app_toolbar .select2-selection").TextContent.Trim());
    }

    [Fact]
    public void All_employees_adds_the_left_ones_and_back_to_active_selects_the_first_when_a_left_one_was_selected()
    {
        var app = StartSignedIn(Route);
        var left = Employees(false)[0];
        WaitForSelection(app, Employees(true)[0]);

        PickStatus(app, LocalResources.sAllEmployees);
        // Only the count is compared, since All mixes the two groups.
        app.WaitForAssertion(() => Assert.Equal(Employees(true).Count + Employees(false).Count, Contacts(app).Count), Wait);
        app.WaitForAssertion(() => app.FindAll(".col-xl-4 tbody tr[data-id]").First(r => r.TextContent.Contains(left)).Click(), Wait);
        app.WaitForAssertion(() => Assert.Equal(left, Selected(app)), Wait);
        // A left employee's work tab shows its FireDate in dd/MM/yyyy form under the retirement
        // date.
        Assert.Equal(Employee(left).FireDate!.Value.ToString("dd/MM/yyyy"), Detail(app, "workDetails", LocalResources.sRetirementDate));

        PickStatus(app, LocalResources.sActiveEmployees);
        app.WaitForAssertion(() =>
        {
            Assert.Equal(Employees(true), Contacts(app));
            // The left employee is no longer listed, so the selection moves to the first active
            // one.
            Assert.Equal(Employees(true)[0], Selected(app));
        }, Wait);
    }

    [Fact]
    public void Leaving_the_view_while_its_first_selection_loads_raises_no_error()
    {
        // The page is left at a few moments of its start; the first selection then arrives at a disposed list.
        foreach (var delay in new[] { 0, 40, 80, 120 })
        {
            var app = StartSignedIn(Route);
            // The staggered delays make the navigation land at different points of the page's
            // start.
            Thread.Sleep(delay);
            // Wait() blocks because the test is synchronous; the navigation must run on the
            // renderer's dispatcher.
            app.InvokeAsync(() => Navigation.NavigateTo("/payroll/payrollperiods")).Wait();
            // Leaves time for the pending first selection to complete after the view has been
            // left.
            Thread.Sleep(500);
            // The next page's table rendering shows the app carried on after the view was left.
            app.WaitForAssertion(() => app.Find(".dataTable"), Wait);
        }
    }

    [Fact]
    public void The_receipts_tab_lists_the_employees_receipts_newest_first_by_year()
    {
        var name = "PAPADAKI KATERINA";
        var app = StartOnReceipts(name);
        var id = Employee(name).Id;
        // The expected periods are ordered by year and then by period date, newest first.
        var expected = Store.Read(d => d.PayrollReceipts.Where(r => r.EmployeeId == id)
            .Select(r => d.PayrollPeriods.First(p => p.Id == r.PayrollPeriodId)).OrderByDescending(p => p.Year).ThenByDescending(p => p.HrmPeriodDate).ToList());

        // Year group rows (dtrg-group) contribute their whole text; receipt rows contribute their
        // first cell.
        var rows = app.FindAll("#paymentReceipts tbody tr").Select(r => r.ClassList.Contains("dtrg-group") ? r.TextContent.Trim() : r.QuerySelector("td")!.TextContent.Trim()).ToList();
        var groups = expected.Select(p => p.Year).Distinct().Count();
        // One page holds up to 25 receipts plus one header per year, e.g. 14 receipts over 2 years
        // give 16 rows.
        Assert.Equal(Math.Min(expected.Count, 25) + groups, rows.Count);
        Assert.Equal(expected[0].Year.ToString(), rows[0]);
        // The three rows under the first header must be the three newest periods, so they share
        // the newest year.
        Assert.Equal(expected.Take(3).Select(p => p.HrmPeriodText), rows.Skip(1).Take(3));
    }

    [Fact]
    public void An_email_is_inserted_only_when_valid_then_edited_and_an_official_one_is_not_editable()
    {
        var name = "ANTONOPOULOS NIKOS";
        var employee = Employee(name);
        // The employee starts without an e-mail, so the pane offers the Insert link.
        Assert.Null(employee.Email);
        var app = StartSignedIn($"{Route}?employeeId={employee.Id}&status=0");
        WaitForSelection(app, name);

        Click(app, ".col-xl-8 a", LocalResources.sInsert);
        // Several .modal elements exist; the insert dialog is found by its text.
        app.WaitForAssertion(() => Assert.Contains("show", app.FindAll(".modal").Single(m => m.TextContent.Contains(LocalResources.sInsertEmail)).ClassName), Wait);
        app.Find(".modal.show input[name=Email]").Input("nikos.at.mail");
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sEmailIsNotValid, app.Find(".modal.show").TextContent), Wait);
        Click(app, ".modal.show .modal-footer button", "Save");
        // An invalid address keeps the dialog open after Save, and the store stays unchanged.
        app.WaitForAssertion(() => Assert.NotNull(app.Find(".modal.show")), Wait);
        Assert.Null(Employee(name).Email);

        app.Find(".modal.show input[name=Email]").Input("nikos.a@example.com");
        app.WaitForAssertion(() => Assert.DoesNotContain(LocalResources.sEmailIsNotValid, app.Find(".modal.show").TextContent), Wait);
        Click(app, ".modal.show .modal-footer button", "Save");
        app.WaitForAssertion(() =>
        {
            Assert.Empty(app.FindAll(".modal.show"));
            Assert.Equal("nikos.a@example.com", Employee(name).Email);
            Assert.Contains("nikos.a@example.com", app.Find(".col-xl-8 a[title]").TextContent);
        }, Wait);
        // An address typed into the dialog is never stored as official.
        Assert.False(Employee(name).IsEmailOfficial);

        // A typed e-mail opens in the dialog to be changed.
        app.Find(".col-xl-8 a[title]").Click();
        // The dialog opens prefilled with the stored address.
        app.WaitForAssertion(() => Assert.Equal("nikos.a@example.com", app.Find(".modal.show input[name=Email]").GetAttribute("value")), Wait);
        app.Find(".modal.show input[name=Email]").Input("n.antonopoulos@example.com");
        Click(app, ".modal.show .modal-footer button", "Save");
        app.WaitForAssertion(() =>
        {
            Assert.Equal("n.antonopoulos@example.com", Employee(name).Email);
            Assert.Empty(app.FindAll(".modal.show"));
        }, Wait);

        // An official e-mail is shown as it is, with nothing to click.
        var official = Employee("PAPADAKI KATERINA");
        Assert.True(official.IsEmailOfficial);
        app.WaitForAssertion(() => app.FindAll(".col-xl-4 tbody tr[data-id]").First(r => r.TextContent.Contains(official.FullName)).Click(), Wait);
        app.WaitForAssertion(() =>
        {
            Assert.Contains(official.Email!, Pane(app).TextContent);
            // An official address has no link under .muted, so it cannot be edited.
            Assert.Empty(app.FindAll(".col-xl-8 .muted a"));
        }, Wait);
    }

    [Fact]
    public async Task A_receipts_pdf_opens_and_a_receipt_with_no_file_gets_a_toast()
    {
        var app = StartOnReceipts("PAPADAKI KATERINA");
        var employee = Employee("PAPADAKI KATERINA");

        ReceiptAction(app, NewestReceipt(employee.Id), "view");
        app.WaitForAssertion(() =>
        {
            Assert.Single(JSInterop.Invocations["window.open"]);
            // The wait message disappearing shows the request for the file has completed.
            Assert.DoesNotContain(LocalResources.sDownloadDocumentWaitMessage, app.Markup);
        }, Wait);
        var url = (string)JSInterop.Invocations["window.open"][0].Arguments[0]!;
        // The URL passed to window.open is fetched through the test's HttpClient to check the
        // served file.
        var file = await Services.GetRequiredService<HttpClient>().GetAsync(url);
        Assert.Equal("application/pdf", file.Content.Headers.ContentType?.MediaType);
        // The file name starts with the employee's TIN and the newest period, 2026-11.
        Assert.StartsWith($"pay-receipt-{employee.Tin}-2026-11", file.Content.Headers.ContentDisposition?.FileName);
        // A PDF body begins with the "%PDF" header.
        Assert.StartsWith("%PDF", await file.Content.ReadAsStringAsync());

        // The receipt of another employee's last month has no file yet.
        var other = Employee("PAPADAKIS STELIOS");
        // Single requires exactly one receipt of that employee to have no file.
        var withoutFile = Store.Read(d => d.PayrollReceipts.Single(r => r.EmployeeId == other.Id && r.FileId is null).Id);
        app.WaitForAssertion(() => app.FindAll(".col-xl-4 tbody tr[data-id]").First(r => r.TextContent.Contains(other.FullName)).Click(), Wait);
        ReceiptAction(app, withoutFile, "view");
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sPayrollFileNotUploaded, app.Find(".toast").TextContent), Wait);
        // Still one window.open call: a receipt without a file only raises the toast.
        Assert.Single(JSInterop.Invocations["window.open"]);
    }

    /// <summary>
    /// Text of the wizard's current step; Single fails unless exactly one step is marked current.
    /// </summary>
    private static string Step(IRenderedComponent<App> app) =>
        app.FindAll("#tax-docs-wizard [data-kt-stepper-element=content]").Single(c => c.ClassList.Contains("current")).TextContent;

    private IReadOnlyList<OutboxMessage> Outbox => Server.Services.GetRequiredService<Outbox>().Messages;

    [Fact]
    public void A_receipt_is_emailed_to_its_recipients_with_the_subject_and_the_result_is_shown()
    {
        var employee = Employee("STAMATI DIMITRA");
        var app = StartOnReceipts(employee.FullName);
        ReceiptAction(app, NewestReceipt(employee.Id), "send");

        app.WaitForAssertion(() =>
        {
            Assert.Contains("show", app.Find("#tax-docs-wizard").ClassName);
            // The employee's stored address is prefilled as the only recipient tag.
            Assert.Equal(employee.Email, app.Find("#tax-docs-wizard .tagify__tag-text").TextContent);
            // The subject is the localized receipt label followed by the receipt's month and year.
            Assert.Equal($"{LocalResources.sPaymentReceipt} November 2026", app.Find("#tax-docs-wizard input.form-control").GetAttribute("value"));
        }, Wait);

        // No recipient: refused on the form.
        app.Find("#tax-docs-wizard .tagify__tag__removeBtn").Click();
        // Sending with every tag removed fails validation on the form.
        Click(app, "#tax-docs-wizard .modal-footer button", LocalResources.sSend);
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sIsRequired, Step(app)), Wait);
        Assert.Empty(Outbox);

        // The trailing comma turns the last address into a tag as well, giving two.
        app.Find("#tax-docs-wizard .tagify__input").Input($"{employee.Email}, accountant@example.com,");
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("#tax-docs-wizard .tagify__tag").Count), Wait);
        Click(app, "#tax-docs-wizard .modal-footer button", LocalResources.sSend);
        app.WaitForAssertion(() => Assert.Equal(LocalResources.sDocumentsSent, app.Find("#tax-docs-wizard label.form-check-label").TextContent), Wait);
        // One message is sent per recipient, in the order the recipients were entered.
        Assert.Equal([employee.Email, "accountant@example.com"], Outbox.Select(m => m.To));
        // Each message text starts with the subject, a colon and the employee's name.
        Assert.All(Outbox, m => Assert.StartsWith($"{LocalResources.sPaymentReceipt} November 2026: {employee.FullName}", m.Text));

        Click(app, "#tax-docs-wizard .modal-footer button", LocalResources.sClose);
        app.WaitForAssertion(() => Assert.DoesNotContain("show", app.Find("#tax-docs-wizard").ClassName), Wait);
    }

    [Fact]
    public void A_send_that_fails_shows_its_error_and_back_sends_again()
    {
        var employee = Employee("PAPADAKI KATERINA");
        var receipt = NewestReceipt(employee.Id);
        var app = StartOnReceipts(employee.FullName);
        ReceiptAction(app, receipt, "send");
        app.WaitForAssertion(() => Assert.Equal(employee.Email, app.Find("#tax-docs-wizard .tagify__tag-text").TextContent), Wait);

        // The receipt's file is withdrawn before the send.
        var fileId = Store.Write(d => { var r = d.PayrollReceipts.First(r => r.Id == receipt); var id = r.FileId; r.FileId = null; return id; });
        Click(app, "#tax-docs-wizard .modal-footer button", LocalResources.sSend);
        app.WaitForAssertion(() =>
        {
            var status = app.Find("#tax-docs-wizard label.form-check-label");
            Assert.Contains("not been uploaded", status.TextContent);
            // The failure text is shown in the danger color.
            Assert.Contains("text-danger", status.ClassName);
        }, Wait);
        Assert.Empty(Outbox);

        // Previous goes back to the recipients step with the recipient kept, so Send can run again
        // without retyping it.
        Click(app, "#tax-docs-wizard .modal-footer button", LocalResources.sPreviousButton);
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sRecipients, Step(app)), Wait);
        Store.Write(d => d.PayrollReceipts.First(r => r.Id == receipt).FileId = fileId);
        Click(app, "#tax-docs-wizard .modal-footer button", LocalResources.sSend);
        app.WaitForAssertion(() => Assert.Equal(LocalResources.sDocumentsSent, app.Find("#tax-docs-wizard label.form-check-label").TextContent), Wait);
        // Only one message exists, since the failed attempt sent nothing.
        Assert.Equal([employee.Email], Outbox.Select(m => m.To));
    }
}
