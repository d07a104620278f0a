/*
 * Tests that dashboard widgets reload when a sync they show finishes. Syncs are started through
 * the server's SyncRunner with SyncSteps that write to the sync's Store and report a result. The
 * widgets are then checked against the new data. OpenJoined waits for the automatic ledger sync to
 * end before a test starts its own sync. The second test holds an Ebills step open with a
 * TaskCompletionSource to show that the widgets wait for that sync to complete as well.
 */
using Bunit;
using QuateNor.Client;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.TaxPayer;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Debts;

namespace QuateNor.Tests.Dashboard;

public class RefreshTests : DashboardTest
{
    /// <summary>
    /// Resolved from the server's services on each access.
    /// </summary>
    private SyncRunner Runner => Server.Services.GetRequiredService<SyncRunner>();

    /// <summary>A new installment of the main user's first AADE debt, due today.</summary>
    private DebtInstallment NewInstallment() => Store.Read(d =>
    {
        // First throws if the taxpayer has no debt of this category.
        var debt = d.Debts.First(x => x.TaxpayerId == ActiveTaxpayer && x.Category == DebtCategory.AADE_NonRegulated);
        // The installment is only built here, not stored; the step from AddInstallment writes it,
        // and its amount is picked out in the list by Money text.
        return new DebtInstallment
        {
            Id = Guid.NewGuid(), TaxpayerId = ActiveTaxpayer, DebtId = debt.Id, InstallmentNum = 99,
            DueDate = new DateTimeOffset(DateTime.Today), Amount = 123.45m, Status = DebtInstallmentStatus.Pending,
        };
    });

    /// <summary>
    /// Runs as a Debts sync, which is the sync the header total and the list are expected to
    /// follow.
    /// </summary>
    private static SyncStep AddInstallment(DebtInstallment installment) => new(SyncType.Debts, context =>
    {
        context.Store.Write(d => d.DebtInstallments.Add(installment));
        return context.Report("One new installment.");
    });

    /// <summary>Opens the dashboard with every widget loaded, once the auto sync's completion has come over the hub (so the
    /// client is in the tenant's group).</summary>
    private IRenderedComponent<App> OpenJoined()
    {
        var app = OpenDashboard(CardLoaded, ListLoaded, TimelineLoaded, ChartLoaded);
        // An EndDate within the last minute marks this run's automatic sync as finished rather
        // than an older log.
        app.WaitForAssertion(() => Assert.True(SyncLogs.Single(l => l.SyncType == SyncType.SonicLedgers).EndDate > DateTimeOffset.Now.AddMinutes(-1)), Wait);
        return app;
    }

    /// <summary>
    /// Recomputed from Open on each access, so after a sync it includes the new installment.
    /// </summary>
    private decimal CurrentTotal => Open.Where(o => InMonth(o.DueDate, 0)).Sum(o => o.Left);

    [Fact]
    public void The_widgets_reload_when_the_syncs_they_show_complete()
    {
        var app = OpenJoined();
        var installment = NewInstallment();
        var period = new PayrollPeriod
        {
            Id = Guid.NewGuid(), TaxpayerId = ActiveTaxpayer, Year = DateTime.Today.Year, HrmPeriodId = 15, HrmPeriodText = "Holiday allowance",
            HrmPeriodDate = new DateTimeOffset(DateTime.Today), SubmissionDate = DateTimeOffset.Now,
        };
        var aade = DebtMainCategory.AADE.GetDisplayName();
        var month = DateTime.Today.Month;
        // Precondition: the header does not already show the later total, or the check after the
        // sync could pass without a reload.
        Assert.DoesNotContain(Money(CurrentTotal + installment.Amount), Header(app).TextContent);

        // Both steps go into one Start, so a single run carries a Debts step and a payroll step.
        Runner.Start(ActiveTaxpayer, AddInstallment(installment), new SyncStep(SyncType.TP_SYNC_TA_PAYROLL, context =>
        {
            context.Store.Write(d => d.PayrollPeriods.Add(period));
            return context.Report("One new pay period.");
        }));

        // The chart value is the summed full Amount of this month's AADE obligations, matching how
        // the chart tests sum it.
        var dueThisMonth = Obligations.Where(o => o.Main == DebtMainCategory.AADE && o.DueDate.Year == DateTime.Today.Year && o.DueDate.Month == month).Sum(o => o.Amount);
        app.WaitForAssertion(() =>
        {
            Assert.Contains(Money(CurrentTotal), Header(app).TextContent);
            Assert.Contains(app.FindAll("#ListWidget6 .scroll-y a"), a => a.TextContent.Contains(Money(installment.Amount)));
            Assert.Equal(ChartNumber(dueThisMonth), ChartValue(app, aade, month));
            // The new period was submitted now, so it must lead the timeline.
            Assert.Contains("Holiday allowance", app.FindAll("#ListWidget5 .timeline-item")[0].TextContent);
        }, Wait);
    }

    [Fact]
    public async Task While_another_sync_they_show_runs_the_widgets_wait_for_it()
    {
        var app = OpenJoined();
        var before = Money(CurrentTotal);
        var release = new TaskCompletionSource();
        // The task is discarded because the Ebills step stays unfinished until release completes.
        _ = Runner.Start(ActiveTaxpayer, new SyncStep(SyncType.Ebills, _ => release.Task));
        // Waits until the Ebills log exists and is still incomplete before the competing sync
        // starts.
        app.WaitForAssertion(() => Assert.False(SyncLogs.Single(l => l.SyncType == SyncType.Ebills).IsCompleted), Wait);

        // Awaiting this run means the new installment is already in Store.
        await Runner.Start(ActiveTaxpayer, AddInstallment(NewInstallment()));
        app.WaitForAssertion(() => Assert.True(SyncLogs.Single(l => l.SyncType == SyncType.Debts).EndDate > DateTimeOffset.Now.AddMinutes(-1)), Wait);
        // Half a second for any early reload to show; the header must still carry the old total.
        await Task.Delay(500);
        Assert.Contains(before, Header(app).TextContent);

        // Completing the held step ends the Ebills sync, after which the widgets reload.
        release.SetResult();
        app.WaitForAssertion(() => Assert.Contains(Money(CurrentTotal), Header(app).TextContent), Wait);
        // Shows the total really changed, so the earlier check that the old total remained was
        // meaningful.
        Assert.NotEqual(before, Money(CurrentTotal));
    }
}
