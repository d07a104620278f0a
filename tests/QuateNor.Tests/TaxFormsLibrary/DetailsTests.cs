/*
 * Tests the details dialog of the tax forms library. OpenOverview renders the overview, Document
 * reads a document from the store by id, and OpenDetails opens its dialog. The dialog's text is
 * then compared with the document's own fields, so the expected values follow the seeded data.
 */
using Bunit;
using Metronic.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.TaxFormsLibrary;

public class DetailsTests : TflTest
{
    [Fact]
    public void The_description_opens_the_details_with_the_payment_notice_and_a_copyable_payment_code()
    {
        var app = OpenOverview();
        var document = Document(Guid.Parse("a0000000-0001-0000-0000-000000000032")); // the VAT return of the 3rd trimester, to pay

        var dialog = OpenDetails(app, document);

        var text = dialog.TextContent;
        // Dates show as dd/MM/yyyy and amounts with two decimals and a euro sign, each after its
        // localized label.
        Assert.Contains($"{LocalResources.sSubmitted} {document.SubmissionDate:dd/MM/yyyy}", text);
        Assert.Contains($"{LocalResources.sSubmissionNumber} {document.SubmissionNumber}", text);
        Assert.Contains($"{LocalResources.sPeriod} 3rd Trimester {document.Year}", text);
        Assert.Contains($"{LocalResources.sKind} Initial", text);
        Assert.Contains($"{LocalResources.sStatus} Submitted", text);
        // The notice holds the charge: the total, the installment amount, the first installment
        // date and the payment code.
        var notice = dialog.QuerySelector(".notice")!.TextContent;
        Assert.Contains($"{LocalResources.sDocDetailX1} {document.TotalAmount:N2} €", notice);
        Assert.Contains($"{LocalResources.sDocDetailX2} {document.InstallmentAmount:N2} €", notice);
        Assert.Contains($"{document.FirstInstallmentDate:dd/MM/yyyy}", notice);
        Assert.Contains(document.PaymentCode!, notice);

        // The copy button is told apart from the dialog's other buttons by its ki-copy icon.
        dialog.QuerySelectorAll("button").Single(b => b.InnerHtml.Contains("ki-copy")).Click();

        app.WaitForAssertion(() =>
        {
            Assert.Equal(document.PaymentCode, JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]);
            Assert.Contains(Services.GetRequiredService<IToastService>().Toasts, t => t.Message == LocalResources.sCopied);
        }, Wait);
    }

    [Theory]
    [InlineData("a0000000-0001-0000-0000-000000000018", nameof(LocalResources.sDocDetailM1), false, true, true)] // nothing to pay
    [InlineData("a0000000-0001-0000-0000-000000000001", nameof(LocalResources.sDocDetailP1), false, true, true)] // a discount and a refund
    [InlineData("a0000000-0001-0000-0000-000000000034", nameof(LocalResources.sDocDetailAPD1), true, true, true)] // insurance days and contributions
    [InlineData("a0000000-0001-0000-0000-000000000014", nameof(LocalResources.sDocDetailX1), true, false, true)] // no submission number
    [InlineData("a0000000-0001-0000-0000-000000000051", null, false, true, false)] // no notice, no status
    public void The_details_show_the_notice_of_the_charge_and_leave_out_what_the_document_lacks(string id, string? notice, bool paymentCode, bool number, bool status)
    {
        var app = OpenOverview();
        var document = Document(Guid.Parse(id));

        var dialog = OpenDetails(app, document);

        var shown = dialog.QuerySelector(".notice")?.TextContent;
        // The key is resolved through the resource manager, so the test compares against the same
        // culture's text the dialog uses.
        if (notice is null)
            Assert.Null(shown);
        else
            Assert.Contains(LocalResources.ResourceManager.GetString(notice)!, shown);
        Assert.Equal(paymentCode, dialog.QuerySelectorAll("button").Any(b => b.InnerHtml.Contains("ki-copy")));
        Assert.Equal(number, dialog.TextContent.Contains(LocalResources.sSubmissionNumber));
        Assert.Equal(status, dialog.TextContent.Contains(LocalResources.sStatus));
    }
}
