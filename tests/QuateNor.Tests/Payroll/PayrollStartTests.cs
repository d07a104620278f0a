/*
 * Tests the payroll start page, which either goes straight to the employee list or asks for the
 * taxpayer's Ika credentials first. IkaCredentials counts those credentials in the store, so a
 * test can see whether a save reached it. The second test removes them, then tries a refused login
 * and an accepted one in the same dialog.
 */
using Bunit;
using Common.Shared.AccServices.Enums.Taxpayer;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Payroll;

public class PayrollStartTests : PayrollTest
{
    private const string Route = "/payroll/start";

    private int IkaCredentials() => Store.Read(d => d.Credentials.Count(c => c.TaxpayerId == ActiveTaxpayer && c.Source == EServiceType.Ika));

    [Fact]
    public void With_the_insurance_credentials_saved_the_start_goes_on_to_the_employee_list()
    {
        var app = StartSignedIn(Route);

        app.WaitForAssertion(() =>
        {
            Assert.EndsWith("/payroll/employees/list", Navigation.Uri);
            // Twenty-five entries in the list's first column show that the employees actually
            // loaded, not just that the route changed.
            Assert.Equal(25, Column(app, 0).Count);
        }, Wait);
    }

    [Fact]
    public void The_start_adds_the_insurance_credentials_the_office_accepts_then_opens_the_list()
    {
        // With no Ika credentials stored, the page stays on its start message instead of
        // redirecting.
        Store.Write(d => d.Credentials.RemoveAll(c => c.TaxpayerId == ActiveTaxpayer && c.Source == EServiceType.Ika));
        var app = StartSignedIn(Route);
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sPayrollStartPageMessage, app.Markup), Wait);

        Click(app, ".card button", "Credentials");
        app.WaitForAssertion(() => Assert.Contains("show", app.Find(".modal").ClassName), Wait);
        // The dialog opens with the Ika source already chosen, so only the username and password
        // are filled in.
        Assert.Contains("Ika", app.Find(".modal .select2-selection").TextContent);

        // A login the office refuses keeps the dialog open and saves nothing.
        app.Find(".modal input[name=Username]").Input("marinou.payroll");
        app.Find(".modal input[name=Password]").Input("wrong-password");
        Click(app, ".modal-footer button", "Save");
        app.WaitForAssertion(() => Assert.Contains(LocalResources.sWrongCredentials, app.Find(".swal2-popup").TextContent), Wait);
        app.Find(".swal2-confirm").Click();
        Assert.Equal(0, IkaCredentials());
        Assert.EndsWith(Route, Navigation.Uri);

        // Only the password changes; the username typed before is still in the dialog.
        app.Find(".modal input[name=Password]").Input("demo-password");
        Click(app, ".modal-footer button", "Save");
        app.WaitForAssertion(() =>
        {
            Assert.EndsWith("/payroll/employees/list", Navigation.Uri);
            Assert.Equal(25, Column(app, 0).Count);
        }, Wait);
        // Exactly one credential is saved, which shows the refused attempt added none.
        Assert.Equal(1, IkaCredentials());
    }
}
