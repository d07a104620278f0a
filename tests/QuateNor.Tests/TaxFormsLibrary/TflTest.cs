using AngleSharp.Dom;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QuateNor.Server.Services;
using Common.Shared.AccServices.Enums.TaxPayer;
using QuateNor.Client;
using QuateNor.Server.Store;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.TaxFormsLibrary;

/// <summary>The tax-forms library as the main user reaches it, and what the tests read back from the store.</summary>
public abstract class TflTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// A download's handler listens for its ticket only once the ticket is back, as in the browser, where the storage
    /// takes longer than that; the stand-in's document delay is kept above the time a busy test machine may take.
    /// </summary>
    protected TflTest() => Server.Services.GetRequiredService<IOptions<DocumentOptions>>().Value.DelayMs = 300;

    /// <summary>The main user's documents as the store holds them (copies).</summary>
    protected List<TaxDocument> Documents => Store.Read(d => DataStore.Copy(d.TaxDocuments.Where(doc => doc.TaxpayerId == ActiveTaxpayer).ToList()));

    protected TaxDocument Document(Guid id) => Documents.Single(doc => doc.Id == id);

    /// <summary>
    /// Signs the main user in and opens /tfl/overview, once its first rows are drawn and the app is in its tenant's hub
    /// group: the session's auto sync, asked for after the group is joined, has reported back.
    /// </summary>
    protected IRenderedComponent<App> OpenOverview()
    {
        SignIn(ActiveTaxpayer);
        var started = DateTimeOffset.Now;
        var app = Start("/tfl/overview");
        app.WaitForAssertion(() =>
        {
            Assert.NotEmpty(app.FindAll("#tax-form-docs-table-card tr[data-id]"));
            Assert.True(SyncLogs.Single(l => l.SyncType == SyncType.SonicLedgers).EndDate >= started);
        }, Wait);
        return app;
    }

    /// <summary>The ids of the rows the table shows.</summary>
    protected static List<Guid> RowIds(IRenderedComponent<App> app) =>
        app.FindAll("#tax-form-docs-table-card tr[data-id]").Select(row => Guid.Parse(row.GetAttribute("data-id")!)).ToList();

    /// <summary>The "of N entries" of the table's footer.</summary>
    protected static string Info(IRenderedComponent<App> app) => app.Find("#tax-form-docs-table-card .dataTables_info").TextContent;

    /// <summary>Clicks the first element of the selector whose text contains the text, once it is there.</summary>
    protected static void Click(IRenderedComponent<App> app, string selector, string text) =>
        app.WaitForAssertion(() => app.FindAll(selector).First(e => e.TextContent.Contains(text)).Click(), Wait);

    /// <summary>Types into the table's search box, as a key goes up.</summary>
    protected static void Search(IRenderedComponent<App> app, string text)
    {
        var box = app.Find("#tax-form-docs-table-card .card-title input");
        box.Input(text);
        box.KeyUp("Enter");
    }

    /// <summary>Searches the document by its description and waits for its row.</summary>
    protected static void ShowRow(IRenderedComponent<App> app, TaxDocument document)
    {
        Search(app, document.Description);
        app.WaitForAssertion(() => Assert.Contains(document.Id, RowIds(app)), Wait);
    }

    /// <summary>Clicks a row's action ("download", "send").</summary>
    protected static void RowAction(IRenderedComponent<App> app, Guid id, string action) =>
        app.WaitForAssertion(() => app.Find($"tr[data-id='{id}'] a[data-action='{action}']").Click(), Wait);

    /// <summary>Opens a document's details from its description link.</summary>
    protected static IElement OpenDetails(IRenderedComponent<App> app, TaxDocument document)
    {
        ShowRow(app, document);
        app.WaitForAssertion(() => app.Find($"tr[data-id='{document.Id}'] td a").Click(), Wait);
        IElement dialog = null!;
        app.WaitForAssertion(() => dialog = app.FindAll(".modal.show").Single(m => m.TextContent.Contains(document.Description)), Wait);
        return dialog;
    }

    /// <summary>Opens the n-th select box inside the scope and picks the options of these values.</summary>
    protected static void Pick(IRenderedComponent<App> app, string scope, int box, params string[] values)
    {
        IElement Box() => app.FindAll($"{scope} .select2-container")[box];
        foreach (var value in values)
        {
            if (!Box().ClassList.Contains("select2-container--open"))
                Box().QuerySelector(".select2-selection")!.Click();
            app.WaitForAssertion(() => Box().QuerySelector($".select2-results__option[data-value='{value}']")!.Click(), Wait);
            app.WaitForAssertion(() => Assert.NotNull(Box().QuerySelector($".select2-selection__choice[data-value='{value}']")), Wait);
        }
    }
}
