/*
 * Tests of the printouts and the AMKA field on the taxpayer tab. A print button makes the page
 * call the JavaScript function named by OpenBlob with a .NET stream, a content type and the id of
 * a hidden anchor. The print test catches that call, copies the stream and compares its bytes with
 * the stored base64 file. A missing file must end in an error alert with the button free again.
 * The AMKA tests drive its dialog for insert, edit and validation, and check what the store holds
 * afterwards.
 */
using Bunit;
using Common.Localization;
using Microsoft.JSInterop;
using QuateNor.Client.Pages.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Account;

public class TaxpayerDocumentsTests : AccountTest
{
    private const string OpenBlob = "ZalvatiaHtmlElementComponent.openBlobWithAnchor";

    private static void ClickButton(IRenderedComponent<UserInfo> info, string text) =>
        info.WaitForAssertion(() => Button(info, text).Click(), Wait);

    /// <summary>
    /// Matches on trimmed text, and First throws when no button matches, which makes ClickButton
    /// retry until the button is rendered.
    /// </summary>
    private static AngleSharp.Dom.IElement Button(IRenderedComponent<UserInfo> info, string text) =>
        info.FindAll("button").First(b => b.TextContent.Trim() == text);

    /// <summary>
    /// A selector format: string.Format puts the localized title of the AMKA edit link between the
    /// braces.
    /// </summary>
    private const string EditAmka = "a[title='{0}']";

    [Theory]
    [InlineData("NaturalPerson", "download_fp", false)]
    [InlineData("CompanyDetails", "download_np", true)]
    public void Print_opens_the_stored_pdf_through_the_card_s_hidden_anchor(string kind, string anchor, bool business)
    {
        var stored = Store.Read(d => d.Files.Single(f => f.TaxpayerId == ActiveTaxpayer && f.Kind == kind));
        var opened = new List<(byte[] Bytes, object? Type, object? Anchor)>();
        JSInterop.SetupVoid(invocation =>
        {
            // Returning false leaves other JavaScript calls to other setups; in a matching call,
            // argument 0 is a DotNetStreamReference, copied here, and arguments 1 and 2 are the
            // type and the anchor id.
            if (invocation.Identifier != OpenBlob)
                return false;
            var content = new MemoryStream();
            ((DotNetStreamReference)invocation.Arguments[0]!).Stream.CopyTo(content);
            opened.Add((content.ToArray(), invocation.Arguments[1], invocation.Arguments[2]));
            return true;
        }).SetVoidResult();
        var info = Open<UserInfo>("/account/overview_1#user");
        var print = business ? LocalResources.sPrintAadeDetails : LocalResources.sPrint;

        ClickButton(info, print);

        info.WaitForAssertion(() =>
        {
            Assert.Single(opened);
            // One opened blob per click, and the button is no longer disabled once the print is
            // over.
            Assert.False(Button(info, print).HasAttribute("disabled"));
        }, Wait);
        Assert.Equal(Convert.FromBase64String(stored.ContentBase64), opened[0].Bytes);
        Assert.Equal("application/pdf", opened[0].Type);
        Assert.Equal(anchor, opened[0].Anchor);
        Assert.Equal("_blank", info.Find("#" + anchor).GetAttribute("target"));
    }

    [Fact]
    public void A_document_the_store_lacks_shows_the_server_s_error_and_frees_the_button()
    {
        // Removing the file before the page opens makes the server answer the print with the error
        // text checked below.
        Store.Write(d => d.Files.RemoveAll(f => f.TaxpayerId == ActiveTaxpayer && f.Kind == "NaturalPerson"));
        var info = Open<UserInfo>("/account/overview_1#user");

        ClickButton(info, LocalResources.sPrint);

        var alerts = Alerts;
        alerts.WaitForAssertion(() => Assert.Contains("This document is not available for the taxpayer.", alerts.Find(".swal2-popup").TextContent), Wait);
        Assert.Equal(GlobalResources.sError, alerts.Find(".swal2-title").TextContent);
        // No call reached OpenBlob, so nothing was opened for the missing file.
        Assert.Empty(JSInterop.Invocations[OpenBlob]);
        alerts.Find(".swal2-confirm").Click();
        info.WaitForAssertion(() => Assert.False(Button(info, LocalResources.sPrint).HasAttribute("disabled")), Wait);
    }

    [Theory]
    [InlineData("12057801234", "05069912345")]
    [InlineData("", "05069912345")]
    public void The_amka_is_inserted_or_edited_through_its_dialog(string amka, string typed)
    {
        Store.Write(d => d.Taxpayer(ActiveTaxpayer).UserInfo.PersonalDetails.AMKA = amka);
        var info = Open<UserInfo>("/account/overview_1#user");

        // An AMKA not from the registry is a link that edits it; none gives the Insert button.
        if (amka.Length > 0)
            info.WaitForAssertion(() => info.Find(string.Format(EditAmka, LocalResources.sClickToEditAmka)).Click(), Wait);
        else
            ClickButton(info, LocalResources.sInsert);
        // GetAttribute gives null when the input has no value attribute, so ?? "" lets the empty
        // case compare.
        info.WaitForAssertion(() => Assert.Equal(amka, Dialog(info).QuerySelector("input[name=AMKA]")!.GetAttribute("value") ?? ""), Wait);
        Dialog(info).QuerySelector("input[name=AMKA]")!.Input(typed);
        Click(info, ".modal.show .modal-footer button", GlobalResources.sSave);

        info.WaitForAssertion(() =>
        {
            Assert.Empty(info.FindAll(".modal.show"));
            Assert.Equal(typed, info.Find(string.Format(EditAmka, LocalResources.sClickToEditAmka)).TextContent);
        }, Wait);
        var personal = Store.Read(d => d.Taxpayer(ActiveTaxpayer).UserInfo.PersonalDetails);
        Assert.Equal(typed, personal.AMKA);
        Assert.False(personal.IsAMKAOfficial);
    }

    [Fact]
    public void The_amka_dialog_refuses_an_empty_or_malformed_amka_and_saves_nothing_unchanged()
    {
        var info = Open<UserInfo>("/account/overview_1#user");
        info.WaitForAssertion(() => info.Find(string.Format(EditAmka, LocalResources.sClickToEditAmka)).Click(), Wait);
        info.WaitForAssertion(() => Dialog(info), Wait);

        // The AMKA must be eleven digits: an empty one is required, and both eleven characters
        // with a letter and ten digits give the same length message.
        foreach (var (typed, message) in new[] { ("", LocalResources.sIsRequired), ("1205780123a", LocalResources.sAMKALengthValidation), ("1205780123", LocalResources.sAMKALengthValidation) })
        {
            info.Find(".modal.show input[name=AMKA]").Input(typed);
            Click(info, ".modal.show .modal-footer button", GlobalResources.sSave);
            info.WaitForAssertion(() => Assert.Equal(message, info.Find(".modal.show [data-field=AMKA]").TextContent), Wait);
        }
        // Nothing refused reached the store: it still holds the AMKA the page opened with.
        Assert.Equal("12057801234", Store.Read(d => d.Taxpayer(ActiveTaxpayer).UserInfo.PersonalDetails.AMKA));

        // The AMKA it opened with is no change: an info alert, and the dialog closes.
        info.Find(".modal.show input[name=AMKA]").Input("12057801234");
        Click(info, ".modal.show .modal-footer button", GlobalResources.sSave);
        Answer(LocalResources.sNoChangesFound, "swal2-confirm");
        info.WaitForAssertion(() => Assert.Empty(info.FindAll(".modal.show")), Wait);
    }

    [Fact]
    public void An_official_amka_is_shown_as_it_is_without_a_way_to_edit_it()
    {
        Store.Write(d => d.Taxpayer(ActiveTaxpayer).UserInfo.PersonalDetails.IsAMKAOfficial = true);
        var info = Open<UserInfo>("/account/overview_1#user");

        info.WaitForAssertion(() => Assert.Contains("12057801234", info.Markup), Wait);
        Assert.Empty(info.FindAll(string.Format(EditAmka, LocalResources.sClickToEditAmka)));
        Assert.DoesNotContain(info.FindAll("button"), b => b.TextContent.Trim() == LocalResources.sInsert);
    }
}
