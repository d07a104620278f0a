/*
 * Drives the dashboard's chart and timeline widgets and checks them against the test data. The
 * chart test compares each series name and monthly value with sums over this year's Obligations.
 * It then narrows the chart to one category through the select2 dropdown and checks all twelve
 * months. The timeline test reads the newest tax document and the newest submitted pay period of
 * the active taxpayer from Store. It checks their labels, the modal a document opens and the page
 * a pay period opens.
 */
using Bunit;
using Common.Libs.Extensions;
using QuateNor.Shared.Enums;

namespace QuateNor.Tests.Dashboard;

public class ChartAndTimelineTests : DashboardTest
{
    [Fact]
    public void The_chart_shows_what_fell_due_each_month_per_category_and_filters_by_one()
    {
        var app = OpenDashboard(ChartLoaded);
        // Only this calendar year counts, so a month's sum never mixes in the same month of
        // another year.
        var year = Obligations.Where(o => o.DueDate.Year == DateTime.Today.Year).ToList();
        // Categories are de-duplicated and sorted, so two Bills obligations still give one
        // expected series, and the series must render in ascending category order.
        var categories = Obligations.Select(o => o.Main).Distinct().OrderBy(m => m).ToList();
        app.WaitForAssertion(() => Assert.Equal(categories.Select(c => c.GetDisplayName()),
            app.FindAll("#IndexChart .line-chart-series").Select(s => s.GetAttribute("data-name"))), Wait);
        // January and the current month are spot checks here; after filtering to one category,
        // every month is checked.
        foreach (var month in new[] { 1, DateTime.Today.Month })
            Assert.Equal(ChartNumber(year.Where(o => o.Main == DebtMainCategory.Bills && o.DueDate.Month == month).Sum(o => o.Amount)), ChartValue(app, DebtMainCategory.Bills.GetDisplayName(), month));

        app.Find("#Dashboard-ChartWidget20 .select2-selection").Click();
        app.WaitForAssertion(() => Assert.Equal(categories.Select(c => c.GetDisplayName()), app.FindAll("#Dashboard-ChartWidget20 .select2-results__option").Select(o => o.TextContent)), Wait);
        // Options are keyed by the enum's integer value, and the click sits inside
        // WaitForAssertion so it is retried until the dropdown has rendered that option.
        app.WaitForAssertion(() => app.Find($"#Dashboard-ChartWidget20 .select2-results__option[data-value='{(int)DebtMainCategory.EFKA}']").Click(), Wait);

        var efka = DebtMainCategory.EFKA.GetDisplayName();
        app.WaitForAssertion(() => Assert.Equal([efka], app.FindAll("#IndexChart .line-chart-series").Select(s => s.GetAttribute("data-name"))), Wait);
        for (var month = 1; month <= 12; month++)
            Assert.Equal(ChartNumber(year.Where(o => o.Main == DebtMainCategory.EFKA && o.DueDate.Month == month).Sum(o => o.Amount)), ChartValue(app, efka, month));
    }

    [Fact]
    public void The_timeline_lists_the_latest_submissions_and_opens_a_document_or_the_pay_periods()
    {
        var app = OpenDashboard(TimelineLoaded);
        // The null-forgiving MaxBy assumes the taxpayer has at least one tax document.
        var document = Store.Read(d => d.TaxDocuments.Where(t => t.TaxpayerId == ActiveTaxpayer).MaxBy(t => t.SubmissionDate)!);
        // Only periods with a SubmissionDate compete for the newest one.
        var period = Store.Read(d => d.PayrollPeriods.Where(p => p.TaxpayerId == ActiveTaxpayer && p.SubmissionDate != null).MaxBy(p => p.SubmissionDate)!);
        var items = app.FindAll("#ListWidget5 .timeline-item");
        // The first timeline item must be the newest document, labelled day/month, so 5 March
        // shows as 05/03.
        Assert.Equal(document.SubmissionDate.ToString("dd/MM"), items[0].QuerySelector(".timeline-label")!.TextContent);
        Assert.Contains(items, i => i.TextContent.Contains($"{period.HrmPeriodText} {period.Year}"));

        Click(app, "#ListWidget5 .timeline-item a", document.Description);
        app.WaitForAssertion(() => Assert.Contains(app.FindAll(".modal.show"), m => m.TextContent.Contains(document.Description) && m.TextContent.Contains(document.SubmissionNumber)), Wait);

        Click(app, "#ListWidget5 .timeline-item a", $"{period.HrmPeriodText} {period.Year}");
        app.WaitForAssertion(() => Assert.Equal("payroll/payrollperiods", Navigation.ToBaseRelativePath(Navigation.Uri)), Wait);
    }
}
