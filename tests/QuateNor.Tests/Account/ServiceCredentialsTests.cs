/*
 * Tests of the credentials tab, where a taxpayer keeps logins to outside services. They cover the
 * list, the add and edit dialog with its select2 service picker, field validation, the office's
 * check of the login on save, the question on a dirty cancel and the delete confirmation. Each
 * test checks both the rendered rows and the records in the store, and starts from the two seeded
 * rows that OpenCredentials waits for. Alerts are answered through Answer with the class of the
 * button to press.
 */
using Bunit;
using Common.Localization;
using Common.Shared.AccServices.Enums.Taxpayer;
using QuateNor.Client.Pages.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Account;

public class ServiceCredentialsTests : AccountTest
{
    private const string Tab = "/account/overview_2#credentials";

    /// <summary>
    /// Waits until exactly two rows carry data-id, so tests that index the first and second row see
    /// the full seeded list and not a partial render.
    /// </summary>
    private IRenderedComponent<UserCredentials> OpenCredentials()
    {
        var tab = Open<UserCredentials>(Tab);
        tab.WaitForAssertion(() => Assert.Equal(2, tab.FindAll("tbody tr[data-id]").Count), Wait);
        return tab;
    }

    /// <summary>
    /// Find throws until the dialog's input exists, so the lookup and the typing are retried
    /// together inside WaitForAssertion.
    /// </summary>
    private static void Type(IRenderedComponent<UserCredentials> tab, string name, string value) =>
        tab.WaitForAssertion(() => tab.Find($".modal.show input[name={name}]").Input(value), Wait);

    /// <summary>The alert is gone and the dialog is still shown, its buttons free again.</summary>
    private void StillOpen(IRenderedComponent<UserCredentials> tab)
    {
        Alerts.WaitForAssertion(() => Assert.Empty(Alerts.FindAll(".swal2-popup")), Wait);
        tab.WaitForAssertion(() => Assert.All(Dialog(tab).QuerySelectorAll(".modal-footer button"), b => Assert.False(b.HasAttribute("disabled"))), Wait);
    }

    private static void PickService(IRenderedComponent<UserCredentials> tab, string service)
    {
        // The options are looked up only after the selection is clicked open, so PickService
        // clicks it before choosing an option by its text.
        tab.Find(".modal.show .select2-selection").Click();
        Click(tab, ".modal.show .select2-results__option", service);
    }

    [Fact]
    public void The_tab_lists_the_saved_credentials_with_hidden_passwords_and_the_taxisnet_login_cannot_be_deleted()
    {
        var tab = OpenCredentials();

        var rows = tab.FindAll("tbody tr[data-id]").Select(r => r.QuerySelectorAll("td").Select(td => td.TextContent.Trim()).ToArray()).ToList();
        // The [..3] range takes the service, username and password cells; the password cell shows
        // asterisks, not the stored password.
        Assert.Equal(["ACC", "emarinou", "*************"], rows[0][..3]);
        Assert.Equal(["Ika", "marinou.payroll", "*************"], rows[1][..3]);
        var acc = tab.FindAll("tbody tr[data-id]")[0];
        // The first row, the ACC login, offers edit but no delete link, while the payroll row has
        // both.
        Assert.NotNull(acc.QuerySelector("a[data-action=edit]"));
        Assert.Null(acc.QuerySelector("a[data-action=delete]"));
        Assert.NotNull(tab.FindAll("tbody tr[data-id]")[1].QuerySelector("a[data-action=delete]"));
    }

    [Fact]
    public void Adding_efka_credentials_the_office_accepts_saves_and_lists_them()
    {
        var tab = OpenCredentials();

        Click(tab, "button", LocalResources.sAdd);
        tab.WaitForAssertion(() => Dialog(tab), Wait);
        tab.Find(".modal.show .select2-selection").Click();
        // The TaxisNet login is never offered.
        tab.WaitForAssertion(() => Assert.Equal(["EFKA", "Ika"], tab.FindAll(".modal.show .select2-results__option").Select(o => o.TextContent)), Wait);
        Click(tab, ".modal.show .select2-results__option", "EFKA");
        Type(tab, "Username", "emarinou.efka");
        Type(tab, "Password", "efka-pass-01");
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);

        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".modal.show")), Wait);
        // Single also fails if the save stored two EFKA records for the taxpayer.
        var saved = Store.Read(d => d.Credentials.Single(c => c.TaxpayerId == ActiveTaxpayer && c.Source == EServiceType.EFKA));
        Assert.Equal(("emarinou.efka", "efka-pass-01"), (saved.Username, saved.Password));
        tab.WaitForAssertion(() => Assert.Contains(tab.FindAll("tbody tr"), r => r.GetAttribute("data-id") == saved.Id.ToString() && r.TextContent.Contains("emarinou.efka")), Wait);
    }

    [Fact]
    public void Credentials_the_office_refuses_or_a_missing_field_keep_the_dialog_open_and_a_dirty_cancel_asks_first()
    {
        var tab = OpenCredentials();
        Click(tab, "button", LocalResources.sAdd);
        tab.WaitForAssertion(() => Dialog(tab), Wait);

        // Nothing picked or typed: each field says it is required, and nothing is sent.
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);
        // Three required messages: service, username and password each report sIsRequired.
        tab.WaitForAssertion(() => Assert.Equal(3, tab.FindAll(".modal.show .invalid-feedback [data-field]").Count(f => f.TextContent == LocalResources.sIsRequired)), Wait);

        PickService(tab, "EFKA");
        Type(tab, "Username", "emarinou.efka");
        // A password the office refuses brings the wrong-credentials alert; after it is confirmed
        // the dialog stays open and the store has no EFKA record.
        Type(tab, "Password", "wrong");
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);
        Answer(LocalResources.sWrongCredentials, "swal2-confirm");
        StillOpen(tab);
        Assert.DoesNotContain(Store.Read(d => d.Credentials.Where(c => c.TaxpayerId == ActiveTaxpayer).Select(c => c.Source).ToList()), s => s == EServiceType.EFKA);

        // Cancel on a dirty dialog asks sSaveQuestion: the alert's cancel button keeps the dialog,
        // and its confirm button closes it without saving.
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sCancel);
        Answer(LocalResources.sSaveQuestion, "swal2-cancel");
        StillOpen(tab);
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sCancel);
        Answer(LocalResources.sSaveQuestion, "swal2-confirm");
        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".modal.show")), Wait);
    }

    [Fact]
    public void Editing_keeps_the_service_and_saves_the_new_password_and_a_discarded_edit_changes_nothing()
    {
        // The user changed the payroll service's password at the office.
        Store.Write(d => d.OfficeLogins.Single(l => l.TIN == "800000017" && l.Source == EServiceType.Ika).Password = "payroll-2027");
        var tab = OpenCredentials();

        // An edit cancelled and discarded leaves the row as it was.
        RowAction(tab, "marinou.payroll", "edit");
        Type(tab, "Username", "marinou.typo");
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sCancel);
        Answer(LocalResources.sSaveQuestion, "swal2-confirm");
        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".modal.show")), Wait);

        RowAction(tab, "marinou.payroll", "edit");
        tab.WaitForAssertion(() =>
        {
            // An edit dialog has its own title, shows the saved service with the picker
            // aria-disabled so it cannot change, and is filled with the saved username.
            Assert.Equal(LocalResources.sEditCredentials, Dialog(tab).QuerySelector(".modal-title")!.TextContent);
            Assert.Equal("Ika", tab.Find(".modal.show .select2-selection__rendered").TextContent);
            Assert.Equal("true", tab.Find(".modal.show .select2-selection").GetAttribute("aria-disabled"));
            Assert.Equal("marinou.payroll", tab.Find(".modal.show input[name=Username]").GetAttribute("value"));
        }, Wait);
        // This matches the office record changed at the start, so the save is accepted.
        Type(tab, "Password", "payroll-2027");
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);

        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".modal.show")), Wait);
        var saved = Store.Read(d => d.Credentials.Single(c => c.TaxpayerId == ActiveTaxpayer && c.Source == EServiceType.Ika));
        Assert.Equal(("marinou.payroll", "payroll-2027"), (saved.Username, saved.Password));
        // The second row still shows asterisks after the save, not the new password.
        tab.WaitForAssertion(() => Assert.Contains("************", tab.FindAll("tbody tr[data-id]")[1].TextContent), Wait);
    }

    [Fact]
    public async Task Deleting_asks_first_then_removes_the_credentials_and_updates_the_payroll_flag()
    {
        var tab = OpenCredentials();
        // The current HasIka task is kept so a later read can be told apart: a different task
        // object means the flag was fetched again.
        var hasIka = TenantState.HasIka;
        Assert.True(await hasIka);

        RowAction(tab, "marinou.payroll", "delete");
        // The deny button declines: both the store and the list keep two rows.
        Answer(LocalResources.sDeleteCredentialsVerificationMessage, "swal2-deny");
        Alerts.WaitForAssertion(() => Assert.Empty(Alerts.FindAll(".swal2-popup")), Wait);
        Assert.Equal(2, Store.Read(d => d.Credentials.Count(c => c.TaxpayerId == ActiveTaxpayer)));
        Assert.Equal(2, tab.FindAll("tbody tr[data-id]").Count);

        RowAction(tab, "marinou.payroll", "delete");
        Answer(LocalResources.sDeleteCredentialsVerificationMessage, "swal2-confirm");

        tab.WaitForAssertion(() => Assert.Single(tab.FindAll("tbody tr[data-id]")), Wait);
        Assert.Equal([EServiceType.ACC], Store.Read(d => d.Credentials.Where(c => c.TaxpayerId == ActiveTaxpayer).Select(c => c.Source).ToList()));
        // Eventually retries until HasIka is a new task whose result is false, meaning the flag
        // was read again after the delete.
        await Eventually(async () => TenantState.HasIka != hasIka && !await TenantState.HasIka, "the payroll flag is read again, false");
    }
}
