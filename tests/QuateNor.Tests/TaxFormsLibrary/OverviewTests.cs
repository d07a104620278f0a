/*
 * Tests the tax forms library overview table: its grouping and order, the row texts for each kind
 * of document, search, the filter menu, and reloading after a sync. Each test opens the overview,
 * reads the active taxpayer's documents from the store as Documents, and compares them with the
 * table through RowIds and the info line. Filters are chosen through the filter menu's select
 * lists, addressed by index: 0 for periods, 1 for categories and 2 for kinds. The last test runs a
 * sync step on the server's SyncRunner that adds a document, then waits for the table to show it
 * with no action in the page.
 */
using Bunit;
using Common.Shared.AccServices.Enums.Document;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.Scrapers.Enums.Statements;
using Metronic.Keenthemes.Libs;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client;
using QuateNor.Server.Services;
using QuateNor.Server.Store;

namespace QuateNor.Tests.TaxFormsLibrary;

public class OverviewTests : TflTest
{
    [Fact]
    public void The_documents_table_shows_the_taxpayers_documents_grouped_by_year_newest_first()
    {
        var app = OpenOverview();
        var documents = Documents;

        // The first page holds ten rows, ordered by year and then by submission date, both newest
        // first.
        var firstPage = documents.OrderByDescending(d => d.Year).ThenByDescending(d => d.SubmissionDate).Take(10).ToList();
        app.WaitForAssertion(() =>
        {
            Assert.Equal(firstPage.Select(d => d.Id), RowIds(app));
            // Each distinct year on the first page has exactly one group row, in the same order
            // and with just the year as its text.
            Assert.Equal(firstPage.Select(d => d.Year.ToString()).Distinct(), app.FindAll("#tax-form-docs-table-card tr.dtrg-group").Select(g => g.TextContent));
            Assert.Contains($"of {documents.Count} entries", Info(app));
            // The filter menu is released once its lists have loaded.
            Assert.False(Services.GetRequiredService<IKTBlockUI>().IsBlocked("tfl-fmenu"));
        }, Wait);

        // The lists hold what the documents have.
        app.Find("#tax-form-docs-table-card .card-toolbar > button").Click();
        // Opening the category list renders its options, each with the category's number as its
        // data-value.
        app.FindAll("#tfl-fmenu .select2-selection")[1].Click();
        // The options must be exactly the distinct categories the documents have, compared as
        // sorted strings.
        app.WaitForAssertion(() => Assert.Equal(
            documents.Select(d => ((int)d.Category).ToString()).Distinct().Order(),
            app.FindAll("#tfl-fmenu .select2-results__option").Select(o => o.GetAttribute("data-value")!).Order()), Wait);
    }

    /// <summary>
    /// Each case gives the expected texts of cells 0, 2 and 4: description, period and submission
    /// number. A missing submission number shows as a dash.
    /// </summary>
    [Theory]
    [InlineData("a0000000-0001-0000-0000-000000000031", "F2 - Late", "2nd Trimester", "20262454891")] // a detail type is added
    [InlineData("a0000000-0001-0000-0000-000000000001", "E1 KARRAS DIMITRIOS", "2023", "20240079191")] // the spouse is added; a year shows the year
    [InlineData("a0000000-0001-0000-0000-000000000054", "Statement of change of registered address", "2024", "20244276261")] // a simplified form shows its description
    [InlineData("a0000000-0001-0000-0000-000000000055", "Receipt", "2025", "-")] // no submission number
    [InlineData("a0000000-0001-0000-0000-000000000050", "APD", "November", "20263959501")] // a month
    public void A_row_shows_its_description_period_and_submission_number_by_the_documents_kind(string id, string description, string period, string number)
    {
        var app = OpenOverview();
        var document = Document(Guid.Parse(id));

        // Searching by the document's description brings its row onto the visible page, wherever
        // it would sort otherwise.
        Search(app, document.Description);

        app.WaitForAssertion(() =>
        {
            var cells = app.FindAll($"tr[data-id='{id}'] td").Select(td => td.TextContent.Trim()).ToList();
            Assert.Equal(description, cells[0]);
            Assert.Equal(period, cells[2]);
            // Cell 3 shows the submission date as dd/MM/yyyy; cell 1 is not checked.
            Assert.Equal(document.SubmissionDate.ToString("dd/MM/yyyy"), cells[3]);
            Assert.Equal(number, cells[4]);
        }, Wait);
    }

    [Fact]
    public void Searching_shows_the_documents_whose_text_matches()
    {
        var app = OpenOverview();

        // The search is typed in lower case, but the expected set matches "VAT return"
        // case-sensitively, so the table's search has to ignore case for the count to agree.
        Search(app, "vat return");

        var expected = Documents.Where(d => d.Description.Contains("VAT return")).ToList();
        app.WaitForAssertion(() =>
        {
            Assert.Contains($"of {expected.Count} entries", Info(app));
            // Only the rows of the current page are checked against the matches; the info line's
            // count covers the rest.
            Assert.All(RowIds(app), id => Assert.Contains(id, expected.Select(d => d.Id)));
        }, Wait);

        // A search with no match leaves only the table's empty-row message.
        Search(app, "no such document");
        app.WaitForAssertion(() => Assert.Equal("No data available in table", app.Find("#tax-form-docs-table-card td.dataTables_empty").TextContent), Wait);
    }

    [Fact]
    public void The_filters_of_period_category_and_kind_apply_together_and_reset_shows_every_document()
    {
        var app = OpenOverview();
        var documents = Documents;
        // The year is the latest document year among the current year and the four before it. Max
        // throws if no document falls in that range.
        var year = documents.Select(d => d.Year).Where(y => y <= DateTime.Today.Year && y > DateTime.Today.Year - 5).Max();

        app.Find("#tax-form-docs-table-card .card-toolbar > button").Click();
        Pick(app, "#tfl-fmenu", 0, year.ToString(), "103", "11"); // the year, the 3rd trimester, November
        // Two categories picked in one list match either of them.
        Pick(app, "#tfl-fmenu", 1, ((int)DocumentTypeCategory.Tax).ToString(), ((int)DocumentTypeCategory.Report).ToString());
        Pick(app, "#tfl-fmenu", 2, ((int)PeriodKindEnum.Initial).ToString());
        Click(app, "#tfl-fmenu button", "Apply");

        // Lists combine with "and" and values within one list with "or". A document of that year
        // passes if it is either trimester 103 or month 11, is of the Tax or Report category, and
        // is of the Initial kind.
        var expected = documents.Where(d => d.Year == year
            && ((d.PeriodType == StatementTaxPeriodType.Trimester && d.Period == 103) || (d.PeriodType == StatementTaxPeriodType.Month && d.Period == 11))
            && d.Category is DocumentTypeCategory.Tax or DocumentTypeCategory.Report && d.Kind == "Initial").Select(d => d.Id).ToList();
        // The seeded data must hold at least one match; otherwise an empty table would pass as
        // well.
        Assert.NotEmpty(expected);
        app.WaitForAssertion(() =>
        {
            Assert.Equal(expected.Order(), RowIds(app).Order());
            // While filters are applied the filter button is red.
            Assert.Contains("danger", app.Find("#tax-form-docs-table-card .card-toolbar > button").ClassName);
        }, Wait);

        app.Find("#tax-form-docs-table-card .card-toolbar > button").Click();
        Click(app, "#tfl-fmenu button", "Reset");

        app.WaitForAssertion(() =>
        {
            Assert.Contains($"of {documents.Count} entries", Info(app));
            Assert.Contains("secondary", app.Find("#tax-form-docs-table-card .card-toolbar > button").ClassName);
            // Reset also clears the chosen values from every select.
            Assert.Empty(app.FindAll("#tfl-fmenu .select2-selection__choice"));
        }, Wait);
    }

    [Fact]
    public void The_table_reloads_when_the_tax_documents_sync_completes()
    {
        var app = OpenOverview();
        // The expected count is one more than before the sync.
        var count = Documents.Count + 1;
        var added = new TaxDocument
        {
            Id = Guid.NewGuid(), TaxpayerId = ActiveTaxpayer, Year = DateTime.Today.Year, Category = DocumentTypeCategory.Tax, Type = "E9",
            ShortDescription = "E9", Description = "Property statement (new)", PeriodType = StatementTaxPeriodType.Year,
            SubmissionDate = DateTimeOffset.Now, SubmissionNumber = "20269999991",
        };

        // The step runs as a secondTime sync, writes the new document through the step's store and
        // reports a message. The page is never reloaded by the test.
        Server.Services.GetRequiredService<SyncRunner>().Start(ActiveTaxpayer, new SyncStep(SyncType.secondTime, context =>
        {
            context.Store.Write(d => d.TaxDocuments.Add(added));
            return context.Report("One new document.");
        }));

        app.WaitForAssertion(() =>
        {
            // The new document has the current year and was submitted just now, so it sorts first
            // on the first page.
            Assert.Equal(added.Id, RowIds(app).First());
            Assert.Contains($"of {count} entries", Info(app));
        }, Wait);
    }
}
