using AngleSharp.Dom;
using Bunit;
using QuateNor.Client;
using QuateNor.Server.Store;
using QuateNor.Tests.Helpers;

namespace QuateNor.Tests.TaxFormsLibrary;

/// <summary>The tax-forms library as the main user reaches it, and what the tests read back from the store.</summary>
public abstract class TflTest : AppTest
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>The main user's documents as the store holds them (copies).</summary>
    protected List<TaxDocument> Documents => Store.Read(d => DataStore.Copy(d.TaxDocuments.Where(doc => doc.TaxpayerId == ActiveTaxpayer).ToList()));

    protected TaxDocument Document(Guid id) => Documents.Single(doc => doc.Id == id);

    /// <summary>Signs the main user in and opens /tfl/overview, once its first rows are drawn.</summary>
    protected IRenderedComponent<App> OpenOverview()
    {
        SignIn(ActiveTaxpayer);
        var app = Start("/tfl/overview");
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("#tax-form-docs-table-card tr[data-id]")), Wait);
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

    /// <summary>Searches the document by its submission number and waits for its row alone.</summary>
    protected static void ShowOnly(IRenderedComponent<App> app, TaxDocument document)
    {
        Search(app, document.SubmissionNumber);
        app.WaitForAssertion(() => Assert.Equal([document.Id], RowIds(app)), Wait);
    }

    /// <summary>Clicks a row's action ("download", "send").</summary>
    protected static void RowAction(IRenderedComponent<App> app, Guid id, string action) =>
        app.WaitForAssertion(() => app.Find($"tr[data-id='{id}'] a[data-action='{action}']").Click(), Wait);

    /// <summary>Opens a document's details from its description link.</summary>
    protected static IElement OpenDetails(IRenderedComponent<App> app, TaxDocument document)
    {
        ShowOnly(app, document);
        app.Find($"tr[data-id='{document.Id}'] td a").Click();
        IElement dialog = null!;
        app.WaitForAssertion(() => dialog = app.FindAll(".modal.show").Single(m => m.TextContent.Contains(document.Description)), Wait);
        return dialog;
    }
}
