/*
 * Tests downloading a tax document's file, both from a table row and from the details dialog. A
 * download first shows a wait message. On success the app opens a /files/ link; the test resolves
 * that link's id in the server's DocumentStore and compares the file's name, owner and content
 * with the store. On failure an error alert appears above the wait message.
 */
using Bunit;
using Metronic.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Server.Services;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.TaxFormsLibrary;

public class DownloadTests : TflTest
{
    [Fact]
    public void Download_from_a_row_waits_for_the_upload_and_opens_the_documents_file()
    {
        var app = OpenOverview();
        var document = Document(Guid.Parse("a0000000-0001-0000-0000-000000000032"));
        ShowRow(app, document);

        RowAction(app, document.Id, "download");

        app.WaitForAssertion(() => Assert.Contains(LocalResources.sDownloadDocumentWaitMessage, app.Markup), Wait);
        // The url is assigned inside the retried assertion, so it ends up holding the value from
        // the attempt that passed.
        string url = null!;
        app.WaitForAssertion(() =>
        {
            url = (string)JSInterop.VerifyInvoke("window.open").Arguments[0]!;
            Assert.DoesNotContain(LocalResources.sDownloadDocumentWaitMessage, app.Markup);
        }, Wait);
        // The id is whatever follows /files/ in the opened link.
        var stored = Server.Services.GetRequiredService<DocumentStore>().Get(Guid.Parse(url.Replace("/files/", "")))!;
        // The file takes the document's description as its name, with a .pdf extension.
        Assert.Equal($"{document.Description}.pdf", stored.File.FileName);
        Assert.Equal(ActiveTaxpayer, stored.TaxpayerId);
        var file = Store.Read(d => d.Files.Single(f => f.Id == document.FileId));
        // The stored bytes must equal the file's base64 content after decoding.
        Assert.Equal(Convert.FromBase64String(file.ContentBase64), stored.File.Content);
    }

    [Fact]
    public void Download_from_the_details_of_a_document_without_a_file_shows_the_error()
    {
        var app = OpenOverview();
        var document = Document(Guid.Parse("a0000000-0001-0000-0000-000000000050")); // the Nov 2026 insurance statement has no file
        var dialog = OpenDetails(app, document);

        // The details dialog's download button is matched by its exact localized text.
        dialog.QuerySelectorAll("button").Single(b => b.TextContent == LocalResources.sDownload).Click();

        // The error is shown over the wait message, which goes once the error is read.
        app.WaitForAssertion(() =>
        {
            Assert.Contains("has no file", app.Find(".swal2-error").TextContent);
            Assert.Contains(LocalResources.sDownloadDocumentWaitMessage, app.Markup);
        }, Wait);
        app.Find(".swal2-error .swal2-confirm").Click();
        app.WaitForAssertion(() =>
        {
            Assert.Empty(Services.GetRequiredService<ISweetAlertService>().Alerts);
            Assert.DoesNotContain(LocalResources.sDownloadDocumentWaitMessage, app.Markup);
            // Confirming the error also closes the details dialog.
            Assert.Empty(app.FindAll(".modal.show"));
        }, Wait);
        // No window is opened when the document has no file.
        JSInterop.VerifyNotInvoke("window.open");
    }
}
