/*
 * Drives the account's alerts tab through bUnit: each test opens the tab, waits for the data to
 * render, acts on the alert e-mail link or on the selection dialog, then checks both the markup
 * and what Store holds for the active taxpayer. Preview turns the read-only alerts card into a map
 * from group name to the aria-checked values of its two boxes, so a whole card is compared at
 * once. Changes are only made in a modal opened from the card and saved with its footer button.
 * The tests wait for that modal to close before they read Store.
 */
using Bunit;
using Common.Localization;
using QuateNor.Client.Pages.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Account;

/// <summary>
/// Every Store read and write here uses Single on ActiveTaxpayer, so it throws unless exactly one
/// alert settings row exists for that taxpayer.
/// </summary>
public class UserAlertsTests : AccountTest
{
    private const string Tab = "/account/overview_4#alerts";

    /// <summary>Each group of the alerts card: its e-mail and SMS boxes as "true", "false" or "mixed".</summary>
    private static Dictionary<string, (string? Email, string? Sms)> Preview(IRenderedComponent<UserAlerts> tab) =>
        tab.FindAll("#AlertsSelectionCard tbody tr").ToDictionary(
            r => r.QuerySelector("td")!.TextContent.Trim(),
            r => (r.QuerySelectorAll("input")[0].GetAttribute("aria-checked"), r.QuerySelectorAll("input")[1].GetAttribute("aria-checked")));

    [Fact]
    public void The_alerts_tab_shows_the_alert_email_and_per_group_whether_alerts_go_by_email_or_sms()
    {
        var tab = Open<UserAlerts>(Tab);

        // WaitForAssertion reruns the whole block until the asynchronously loaded settings have
        // rendered, and fails only once Wait has passed.
        tab.WaitForAssertion(() =>
        {
            Assert.Equal("alerts@marinou-oil.example", tab.Find($"a[title='{LocalResources.sClickToEditEmail}']").TextContent);
            // Payroll: the receipts go by no channel, the periods by e-mail.
            Assert.Equal(new Dictionary<string, (string?, string?)>
            {
                // Each tuple is (e-mail, SMS); "mixed" is what a group shows when its alerts
                // disagree on that channel.
                [LocalResources.sDocuments] = ("true", "false"),
                [LocalResources.sFormalDebts] = ("true", "true"),
                [LocalResources.sEBills] = ("true", "false"),
                [LocalResources.sPayroll] = ("mixed", "false"),
            }, Preview(tab));
        }, Wait);
        // The card is only a preview: every box is disabled, so choices change only through the
        // dialog.
        Assert.All(tab.FindAll("#AlertsSelectionCard tbody input"), box => Assert.True(box.HasAttribute("disabled")));
    }

    /// <summary>
    /// Runs once with an address already set and once with an empty string, which the tab treats as
    /// no address, so both link variants are shown to open the same dialog.
    /// </summary>
    [Theory]
    [InlineData("alerts@marinou-oil.example")]
    [InlineData("")]
    public void The_alert_email_is_inserted_or_edited_through_its_dialog(string email)
    {
        // Written straight into Store before the tab opens, so the first render already reflects
        // the case.
        Store.Write(d => d.AlertSettings.Single(s => s.TaxpayerId == ActiveTaxpayer).Email = email);
        var tab = Open<UserAlerts>(Tab);

        // None set: an Insert link; else the address is the link.
        var link = email.Length > 0 ? LocalResources.sClickToEditEmail : LocalResources.sClickToInsertEmail;
        tab.WaitForAssertion(() => Assert.Equal(email.Length > 0 ? email : LocalResources.sInsert, tab.Find($"a[title='{link}']").TextContent), Wait);
        tab.Find($"a[title='{link}']").Click();
        // ?? "" maps a missing value attribute to empty, which is what the dialog must show when
        // no address was set.
        tab.WaitForAssertion(() => Assert.Equal(email, Dialog(tab).QuerySelector("input[name=Email]")!.GetAttribute("value") ?? ""), Wait);
        Dialog(tab).QuerySelector("input[name=Email]")!.Input("office@marinou.gr");
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);

        tab.WaitForAssertion(() =>
        {
            // The dialog closing marks a completed save; only then does the new address become the
            // edit link.
            Assert.Empty(tab.FindAll(".modal.show"));
            Assert.Equal("office@marinou.gr", tab.Find($"a[title='{LocalResources.sClickToEditEmail}']").TextContent);
        }, Wait);
        // Checks that the new address was persisted, not only re-rendered.
        Assert.Equal("office@marinou.gr", Store.Read(d => d.AlertSettings.Single(s => s.TaxpayerId == ActiveTaxpayer).Email));
    }

    [Fact]
    public void The_email_dialog_refuses_what_is_not_an_address()
    {
        var tab = Open<UserAlerts>(Tab);
        tab.WaitForAssertion(() => tab.Find($"a[title='{LocalResources.sClickToEditEmail}']").Click(), Wait);
        tab.WaitForAssertion(() => Dialog(tab), Wait);

        // Each entry, the empty one included, must leave the dialog open with the Email field's
        // validation message after Save.
        foreach (var typed in new[] { "office@marinou", "office marinou.gr", "office@marinou.example", "" })
        {
            tab.Find(".modal.show input[name=Email]").Input(typed);
            Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);
            tab.WaitForAssertion(() => Assert.Equal(LocalResources.sEmailIsNotValid, tab.Find(".modal.show [data-field=Email]").TextContent), Wait);
        }
        // The seeded address is still in Store, so no refused entry was saved.
        Assert.Equal("alerts@marinou-oil.example", Store.Read(d => d.AlertSettings.Single(s => s.TaxpayerId == ActiveTaxpayer).Email));
    }

    [Fact]
    public void The_selection_dialog_saves_the_email_choices_keeps_the_sms_ones_and_saves_nothing_unchanged()
    {
        var tab = Open<UserAlerts>(Tab);
        // Waiting for one known group makes sure the card has loaded before Edit is clicked.
        tab.WaitForAssertion(() => Assert.Equal(("true", "true"), Preview(tab)[LocalResources.sFormalDebts]), Wait);
        void Edit() => Click(tab, "#AlertsSelectionCard button", LocalResources.sEdit);
        // Finds the dialog row by its first cell's text and changes only its first input, the
        // e-mail box; retried until the dialog has rendered.
        void EmailBox(string alert, bool check) => tab.WaitForAssertion(() =>
            tab.FindAll(".modal.show tbody tr").First(r => r.QuerySelector("td")!.TextContent.Trim() == alert).QuerySelectorAll("input")[0].Change(check), Wait);

        Edit();
        // The receipts' alert goes by e-mail now; the new bills' alert goes no more.
        EmailBox(LocalResources.sUploadedProofofPayments, true);
        EmailBox(LocalResources.sNewBill, false);
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);

        tab.WaitForAssertion(() =>
        {
            Assert.Empty(tab.FindAll(".modal.show"));
            // Payroll becomes fully e-mail once its receipts alert is checked, while EBills turns
            // mixed because only its new-bill alert lost e-mail.
            Assert.Equal(("true", "false"), Preview(tab)[LocalResources.sPayroll]);
            Assert.Equal(("mixed", "false"), Preview(tab)[LocalResources.sEBills]);
        }, Wait);
        // Read back from Store to confirm the SMS flags, the untouched alert, the address and the
        // phone all kept their values.
        var saved = Store.Read(d => d.AlertSettings.Single(s => s.TaxpayerId == ActiveTaxpayer));
        Assert.Equal((true, false), (saved.UploadedPayRollPaymentRcpts.Email, saved.UploadedPayRollPaymentRcpts.Sms));
        Assert.Equal((false, false), (saved.NewEbill.Email, saved.NewEbill.Sms));
        Assert.Equal((true, true), (saved.NewDebt.Email, saved.NewDebt.Sms));
        Assert.Equal(("alerts@marinou-oil.example", "6900000001"), (saved.Email, saved.PhoneNumber));

        // Second pass: the dialog is opened and saved with nothing changed.
        Edit();
        tab.WaitForAssertion(() => Dialog(tab), Wait);
        Click(tab, ".modal.show .modal-footer button", GlobalResources.sSave);
        // Answer confirms the popup carrying the no-changes message; the dialog still closes
        // afterwards.
        Answer(LocalResources.sNoChangesFound, "swal2-confirm");
        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".modal.show")), Wait);
    }
}
