/*
 * These bUnit tests drive the send-tax-documents wizard inside the rendered App and check what it
 * sends through the server's outbox. The wizard's current step is read back from its stepper. A
 * table row's send action and a document's details both open the wizard on step 3. The toolbar
 * button starts at step 1 and, unless a table search is active, passes through the year and type
 * selection on step 2. Footer buttons are clicked by their localized text, and every check runs
 * inside WaitForAssertion, which retries until the markup matches or Wait runs out. Mails are
 * checked by parsing their text: the subject, ": ", then document descriptions separated by "; ".
 */
using Bunit;
using Common.Shared.AccServices.Enums.Document;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.TaxFormsLibrary;

public class SendTests : TflTest
{
    /// <summary>
    /// Id selector of the wizard modal; queries below are scoped under it, so same-text buttons
    /// elsewhere on the page are not matched.
    /// </summary>
    private const string Wizard = "#tax-docs-wizard";

    /// <summary>
    /// Resolved from the server's container on every access, so a check made after a wait sees
    /// every mail recorded up to that moment.
    /// </summary>
    private IReadOnlyList<OutboxMessage> Mails => Server.Services.GetRequiredService<Outbox>().Messages;

    [Fact]
    public void Send_on_a_row_mails_that_document_to_the_recipients()
    {
        var app = OpenOverview();
        var document = Document(Guid.Parse("a0000000-0001-0000-0000-000000000032"));
        ShowRow(app, document);

        RowAction(app, document.Id, "send");

        // A row's send opens straight on step 3 with that document selected, and the footer offers
        // no Previous button.
        app.WaitForAssertion(() =>
        {
            Assert.Equal("3", Step(app));
            Assert.Contains(LocalResources.sDocumentSelectedToSend, app.Find(Wizard).TextContent);
            Assert.DoesNotContain(Footer(app), b => b.TextContent == LocalResources.sPreviousButton);
        }, Wait);
        AddRecipient(app, "anna@example.com");
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sSend);

        app.WaitForAssertion(() =>
        {
            Assert.Equal("4", Step(app));
            Assert.Equal(LocalResources.sDocumentsSent, app.Find($"{Wizard} label.text-muted").TextContent);
        }, Wait);
        // One recipient gives exactly one mail, whose text is the default subject, ": " and the
        // single document's description.
        var mail = Assert.Single(Mails);
        Assert.Equal(("anna@example.com", $"{LocalResources.sSendTaxDocs}: {document.Description}"), (mail.To, mail.Text));

        Click(app, $"{Wizard} .modal-footer button", LocalResources.sClose);
        // A closed wizard is recognised by the Bootstrap "show" class leaving the modal; the other
        // tests rely on the same check.
        app.WaitForAssertion(() => Assert.DoesNotContain("show", app.Find(Wizard).ClassName), Wait);

        // The toolbar's button opens it again on its first step.
        OpenWizard(app);
        // The wizard was left on step 4, so reopening it must reset to step 1 instead of keeping
        // the single-document state.
        app.WaitForAssertion(() =>
        {
            Assert.Equal("1", Step(app));
            Assert.DoesNotContain(Footer(app), b => b.TextContent == LocalResources.sPreviousButton);
        }, Wait);
    }

    [Fact]
    public void Send_from_the_details_of_a_document_without_a_file_shows_the_error_and_back_lets_retry()
    {
        var app = OpenOverview();
        var document = Document(Guid.Parse("a0000000-0001-0000-0000-000000000050"));
        var dialog = OpenDetails(app, document);

        // The details dialog's send-file button opens the same wizard on step 3.
        dialog.QuerySelectorAll("button").Single(b => b.TextContent == LocalResources.sSendFile).Click();
        app.WaitForAssertion(() => Assert.Equal("3", Step(app)), Wait);
        AddRecipient(app, "anna@example.com");
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sSend);

        app.WaitForAssertion(() =>
        {
            Assert.Equal("4", Step(app));
            // A document without a file ends on step 4 with an error, and nothing is mailed.
            Assert.Contains("has no file", app.Find($"{Wizard} label.text-danger").TextContent);
        }, Wait);
        Assert.Empty(Mails);

        // Previous from the error goes back to step 3. Because this entry began there, step 3
        // still has no Previous button but offers Send again.
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sPreviousButton);
        app.WaitForAssertion(() =>
        {
            Assert.Equal("3", Step(app));
            Assert.DoesNotContain(Footer(app), b => b.TextContent == LocalResources.sPreviousButton);
            Assert.Contains(Footer(app), b => b.TextContent == LocalResources.sSend);
        }, Wait);
    }

    [Fact]
    public void The_wizard_mails_a_new_selection_of_years_and_document_types_to_valid_recipients()
    {
        var app = OpenOverview();
        // Last year is used, and the NotEmpty check keeps the test from passing on an empty
        // expectation.
        var year = DateTime.Today.Year - 1;
        var expected = Documents.Where(d => d.Year == year && d.Type == "F2").Select(d => d.Description).ToList();
        Assert.NotEmpty(expected);

        OpenWizard(app);
        app.WaitForAssertion(() =>
        {
            // On a fresh overview "mass" is preselected and "filter" disabled; compare the search
            // test below, where "filter" is enabled.
            Assert.True(app.Find($"{Wizard} input[value=mass]").HasAttribute("checked"));
            Assert.True(app.Find($"{Wizard} input[value=filter]").HasAttribute("disabled"));
        }, Wait);
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);
        app.WaitForAssertion(() => Assert.Equal("2", Step(app)), Wait);

        // Both the years and the document types are required.
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);
        app.WaitForAssertion(() =>
        {
            // Each missing field shows the required text in its own data-field element, and the
            // wizard stays on step 2.
            Assert.Equal(LocalResources.sIsRequired, app.Find($"{Wizard} div[data-field=Years]").TextContent);
            Assert.Equal(LocalResources.sIsRequired, app.Find($"{Wizard} div[data-field=Documents]").TextContent);
            Assert.Equal("2", Step(app));
        }, Wait);
        // Pick's index selects the list: 0 for years, 1 for document types.
        Pick(app, Wizard, 0, year.ToString());
        // Type options carry TaxDocumentType's integer value, not the "F2" string stored on the
        // seeded documents.
        Pick(app, Wizard, 1, ((int)TaxDocumentType.F2).ToString());
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);
        app.WaitForAssertion(() =>
        {
            Assert.Equal("3", Step(app));
            // The subject box on step 3 is prefilled with the default subject text.
            Assert.Equal(LocalResources.sSendTaxDocs, app.Find($"{Wizard} input.form-control[placeholder='{LocalResources.sSendTaxDocs}']").GetAttribute("value"));
        }, Wait);

        // An address that is not an e-mail is refused; the subject is required.
        AddRecipient(app, "anna.example.com");
        // An address without "@" marks the tagify box invalid and creates no tag.
        app.WaitForAssertion(() =>
        {
            Assert.Contains("is-invalid", app.Find($"{Wizard} .tagify").ClassName);
            Assert.Empty(app.FindAll($"{Wizard} .tagify__tag"));
        }, Wait);
        // Both comma-separated addresses become tags from one Enter; the check further down
        // expects both.
        AddRecipient(app, "anna@example.com, nikos@example.com");
        app.Find($"{Wizard} input.form-control[placeholder='{LocalResources.sSendTaxDocs}']").Input("");
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sSend);
        app.WaitForAssertion(() =>
        {
            Assert.Equal(LocalResources.sIsRequired, app.Find($"{Wizard} div[data-field=Subject]").TextContent);
            Assert.Equal("3", Step(app));
        }, Wait);
        // A refused send leaves the outbox empty.
        Assert.Empty(Mails);

        app.Find($"{Wizard} input.form-control[placeholder='{LocalResources.sSendTaxDocs}']").Input("Our VAT returns");
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sSend);

        app.WaitForAssertion(() => Assert.Equal(LocalResources.sDocumentsSent, app.Find($"{Wizard} label.text-muted").TextContent), Wait);
        // One mail goes to each recipient. The addresses are sorted because the order of sending
        // is not asserted.
        Assert.Equal(["anna@example.com", "nikos@example.com"], Mails.Select(m => m.To).Order());
        // Every mail names exactly last year's F2 documents under the custom subject.
        Assert.All(Mails, mail => Assert.Equal(expected.Order(), Attached(mail, "Our VAT returns").Order()));
    }

    [Fact]
    public void The_wizard_mails_the_documents_of_the_tables_search_that_have_a_file()
    {
        var app = OpenOverview();
        var documents = Documents.Where(d => d.Type == "APD").ToList();
        Search(app, "APD");
        // The info line confirms the table now lists as many entries as there are APD documents.
        app.WaitForAssertion(() => Assert.Contains($"of {documents.Count} entries", Info(app)), Wait);

        // With a search active, "filter" is preselected and enabled, and Next goes straight from
        // step 1 to step 3.
        OpenWizard(app);
        app.WaitForAssertion(() =>
        {
            Assert.True(app.Find($"{Wizard} input[value=filter]").HasAttribute("checked"));
            Assert.False(app.Find($"{Wizard} input[value=filter]").HasAttribute("disabled"));
        }, Wait);
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);
        app.WaitForAssertion(() => Assert.Equal("3", Step(app)), Wait);
        AddRecipient(app, "anna@example.com");
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sSend);

        app.WaitForAssertion(() => Assert.Equal(LocalResources.sDocumentsSent, app.Find($"{Wizard} label.text-muted").TextContent), Wait);
        var mail = Assert.Single(Mails);
        // Only documents with a FileId are listed, and the send still reports success, unlike the
        // single file-less document above.
        Assert.Equal(documents.Where(d => d.FileId is not null).Select(d => d.Description).Order(), Attached(mail, LocalResources.sSendTaxDocs).Order());
    }

    [Theory]
    [InlineData(true)] // the table's search finds nothing
    [InlineData(false)] // no document of that type in that year
    public void A_selection_without_documents_is_refused_with_an_alert(bool fromTheTable)
    {
        var app = OpenOverview();
        if (fromTheTable)
        {
            // An empty search result leaves the filter selection with no documents.
            Search(app, "no such document");
            app.WaitForAssertion(() => Assert.Empty(RowIds(app)), Wait);
        }
        OpenWizard(app);
        if (!fromTheTable)
        {
            // Step 2 with a year four years back and TaxClearance; the check first confirms the
            // seeded data has no such document.
            Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);
            var year = DateTime.Today.Year - 4;
            Assert.DoesNotContain(Documents, d => d.Year == year && d.Type == "TaxClearance");
            Pick(app, Wizard, 0, year.ToString());
            Pick(app, Wizard, 1, ((int)TaxDocumentType.TaxClearance).ToString());
        }
        // The alert comes from whichever step Next was clicked on, and the wizard must stay on
        // that step.
        var step = fromTheTable ? "1" : "2";
        app.WaitForAssertion(() => Assert.Equal(step, Step(app)), Wait);

        Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);

        app.WaitForAssertion(() => Assert.Equal(LocalResources.sDocumentsNotFound, app.Find(".swal2-error .swal2-html-container").TextContent), Wait);
        Assert.Equal(step, Step(app));
    }

    [Fact]
    public void Closing_with_a_selection_asks_first_and_a_closed_wizard_starts_again_empty()
    {
        var app = OpenOverview();
        OpenWizard(app);
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);
        // Choosing a year on step 2 gives the wizard a selection, which makes closing ask first.
        Pick(app, Wizard, 0, DateTime.Today.Year.ToString());

        app.Find($"{Wizard} .modal-header .btn-close").Click();
        // Cancelling the question keeps the wizard open on step 2 with the choice intact, and
        // leaves no alert pending.
        app.WaitForAssertion(() => app.Find(".swal2-question .swal2-cancel").Click(), Wait);
        app.WaitForAssertion(() =>
        {
            Assert.Empty(Services.GetRequiredService<ISweetAlertService>().Alerts);
            Assert.Contains("show", app.Find(Wizard).ClassName);
            Assert.Equal("2", Step(app));
            Assert.NotEmpty(app.FindAll($"{Wizard} .select2-selection__choice"));
        }, Wait);

        app.Find($"{Wizard} .modal-header .btn-close").Click();
        // Confirming the question closes the wizard.
        app.WaitForAssertion(() => app.Find(".swal2-question .swal2-confirm").Click(), Wait);
        app.WaitForAssertion(() => Assert.DoesNotContain("show", app.Find(Wizard).ClassName), Wait);

        OpenWizard(app);
        // The reopened wizard starts at step 1, and step 2 no longer shows the earlier year.
        app.WaitForAssertion(() => Assert.Equal("1", Step(app)), Wait);
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sNextButton);
        app.WaitForAssertion(() =>
        {
            Assert.Equal("2", Step(app));
            Assert.Empty(app.FindAll($"{Wizard} .select2-selection__choice"));
        }, Wait);
        // With nothing chosen it closes without asking.
        app.Find($"{Wizard} .modal-header .btn-close").Click();
        app.WaitForAssertion(() => Assert.DoesNotContain("show", app.Find(Wizard).ClassName), Wait);
        Assert.Empty(Services.GetRequiredService<ISweetAlertService>().Alerts);
    }

    [Fact]
    public void Closing_is_refused_while_a_send_runs()
    {
        var app = OpenOverview();
        // Setting DelayMs on the server's DocumentOptions keeps the sending message visible long
        // enough to click close during it.
        Server.Services.GetRequiredService<IOptions<DocumentOptions>>().Value.DelayMs = 1500;
        var document = Document(Guid.Parse("a0000000-0001-0000-0000-000000000032"));
        ShowRow(app, document);
        RowAction(app, document.Id, "send");
        AddRecipient(app, "anna@example.com");
        Click(app, $"{Wizard} .modal-footer button", LocalResources.sSend);
        app.WaitForAssertion(() => Assert.Equal(LocalResources.sPlsWaitSendingDocsToRecipients, app.Find($"{Wizard} label.text-muted").TextContent), Wait);

        // Close is ignored during the send: the modal stays shown and no question is raised.
        app.Find($"{Wizard} .modal-header .btn-close").Click();

        app.WaitForAssertion(() =>
        {
            Assert.Contains("show", app.Find(Wizard).ClassName);
            Assert.Empty(Services.GetRequiredService<ISweetAlertService>().Alerts);
        }, Wait);
        // Once the send has finished, close works and exactly one mail has gone out.
        app.WaitForAssertion(() => Assert.Equal(LocalResources.sDocumentsSent, app.Find($"{Wizard} label.text-muted").TextContent), Wait);
        app.Find($"{Wizard} .modal-header .btn-close").Click();
        app.WaitForAssertion(() => Assert.DoesNotContain("show", app.Find(Wizard).ClassName), Wait);
        Assert.Single(Mails);
    }

    /// <summary>The toolbar's "send tax docs" button.</summary>
    private static void OpenWizard(IRenderedComponent<App> app)
    {
        Click(app, "#kt_app_toolbar button", LocalResources.sSendTaxDocs);
        // Returns only once the modal shows, so later Finds do not hit a hidden wizard.
        app.WaitForAssertion(() => Assert.Contains("show", app.Find(Wizard).ClassName), Wait);
    }

    /// <summary>The number of the wizard's current step.</summary>
    private static string Step(IRenderedComponent<App> app) => app.Find($"{Wizard} .stepper-item[aria-current=step] .stepper-number").TextContent;

    /// <summary>
    /// Snapshot of the footer buttons at the time of the call; inside WaitForAssertion it is
    /// queried again on each retry.
    /// </summary>
    private static List<AngleSharp.Dom.IElement> Footer(IRenderedComponent<App> app) => app.FindAll($"{Wizard} .modal-footer button").ToList();

    /// <summary>Types addresses into the recipients box and ends them with Enter.</summary>
    private static void AddRecipient(IRenderedComponent<App> app, string text)
    {
        // Each step retries until the tagify input exists. Enter turns the typed text into tags.
        app.WaitForAssertion(() => app.Find($"{Wizard} .tagify__input").Input(text), Wait);
        app.WaitForAssertion(() => app.Find($"{Wizard} .tagify__input").KeyDown(new KeyboardEventArgs { Key = "Enter" }), Wait);
    }

    /// <summary>The descriptions of the documents a mail of that subject names.</summary>
    private static IEnumerable<string> Attached(OutboxMessage mail, string subject)
    {
        // Checking the prefix first makes a wrong subject fail here instead of cutting the text at
        // the wrong place.
        Assert.StartsWith($"{subject}: ", mail.Text);
        // Skips the subject plus ": ". For "Our VAT returns" (15 characters) the descriptions
        // start at index 17.
        return mail.Text[(subject.Length + 2)..].Split("; ");
    }
}
