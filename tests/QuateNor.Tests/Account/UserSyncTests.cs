/*
 * Exercises the sync tab, which lists each sync type's last result and follows syncs live as they
 * run on the server. OpenSync is every test's entry point: it waits for the 13 listed rows, for
 * the sign-in's UserData and SonicLedgers syncs to finish after the test started, for no row to be
 * pending and for the sync-all button to be free, so those syncs can't disturb later checks. Row
 * reads a row's cell texts, addressed by the enum's integer value. EndOf reads a type's last end
 * date from Store, and tests compare these before and after an action to tell which syncs ran.
 */
using Bunit;
using Common.Libs.Models;
using Common.Shared.AccServices.Enums.TaxPayer;
using Microsoft.Extensions.DependencyInjection;
using QuateNor.Client.Pages.Account;
using QuateNor.Server.Services;
using QuateNor.Shared.Resources;

namespace QuateNor.Tests.Account;

public class UserSyncTests : AccountTest
{
    private const string Tab = "/account/overview_5#sync";

    /// <summary>
    /// The sync table once loaded and idle, with the app in its tenant's hub group: the sign-in's auto syncs (of the user
    /// data and the ledgers), asked for after the group is joined, have reported back.
    /// </summary>
    private IRenderedComponent<UserSync> OpenSync()
    {
        // Taken before the tab opens, so only sign-in syncs that ended after this instant satisfy
        // the wait, not older logs already in Store.
        var started = DateTimeOffset.Now;
        var tab = Open<UserSync>(Tab);
        tab.WaitForAssertion(() =>
        {
            // Only rows with a data-id count; the Initial type is never listed, which is why there
            // is no fourteenth row.
            Assert.Equal(13, tab.FindAll("tbody tr[data-id]").Count);
            var logs = SyncLogs;
            // The pattern is false for an unfinished log, and Single throws if a type has no log
            // or more than one.
            Assert.All(new[] { SyncType.UserData, SyncType.SonicLedgers }, t => Assert.True(logs.Single(l => l.SyncType == t) is { IsCompleted: true } log && log.EndDate >= started));
            Assert.DoesNotContain(LocalResources.sPendingSync, tab.Find("tbody").TextContent);
            Assert.False(SyncAll(tab).HasAttribute("disabled"));
        }, Wait);
        return tab;
    }

    private static AngleSharp.Dom.IElement SyncAll(IRenderedComponent<UserSync> tab) => tab.Find("#syncButton");

    /// <summary>The text of the cells of a sync type's row.</summary>
    private static string[] Row(IRenderedComponent<UserSync> tab, SyncType type) =>
        tab.Find($"tbody tr[data-id='{(int)type}']").QuerySelectorAll("td").Select(td => td.TextContent.Trim()).ToArray();

    private DateTimeOffset? EndOf(SyncType type) => Store.Read(d => d.SyncLog(ActiveTaxpayer, type).EndDate);

    [Fact]
    public async Task The_table_shows_each_sync_s_last_result_and_follows_a_running_sync_live()
    {
        var tab = OpenSync();

        // Cell 0 holds the sync's name, 1 the time of the last run, 2 a name and 3 the result;
        // only 0, 2 and 3 are compared here.
        var debts = Row(tab, SyncType.Debts);
        Assert.Equal(["Debts", "Eleni Marinou", LocalResources.sPartialSuccess], new[] { debts[0], debts[2], debts[3] });
        Assert.Equal(LocalResources.sFail, Row(tab, SyncType.TaxDocuments)[3]);
        Assert.Equal(LocalResources.sSuccess, Row(tab, SyncType.Payroll)[3]);
        // Initial has no row at all.
        Assert.Empty(tab.FindAll($"tbody tr[data-id='{(int)SyncType.Initial}']"));

        // A sync of the payroll runs on the server: the row turns pending, then shows its warning.
        var release = new TaskCompletionSource();
        // Start is given a one-step payroll sync whose step blocks on release, so the test can
        // observe the row while the sync is still running.
        var run = Server.Services.GetRequiredService<SyncRunner>().Start(ActiveTaxpayer, new SyncStep(SyncType.Payroll, async context =>
        {
            await context.Report("Reading the pay periods.");
            await release.Task;
            await context.Report("Two pay periods are not submitted yet.", ActionType.Warning);
        }));
        // The row must show pending while the step is held, before release lets it report its
        // warning.
        tab.WaitForAssertion(() => Assert.Equal(LocalResources.sPendingSync, Row(tab, SyncType.Payroll)[3]), Wait);
        release.SetResult();
        // Awaiting run ensures the sync has finished on the server before its final state is
        // checked.
        await run;

        // A Warning report turns the row's result into partial success, not success.
        tab.WaitForAssertion(() => Assert.Equal(LocalResources.sPartialSuccess, Row(tab, SyncType.Payroll)[3]), Wait);
        Assert.Equal("just now", Row(tab, SyncType.Payroll)[1]);
    }

    [Fact]
    public void Sync_all_runs_every_listed_sync_and_frees_the_button_when_the_last_completes()
    {
        var tab = OpenSync();
        var before = DateTimeOffset.Now;
        // Kept so the end of the test can show that sync-all leaves Initial alone.
        var initial = EndOf(SyncType.Initial);

        SyncAll(tab).Click();

        tab.WaitForAssertion(() =>
        {
            // While any sync runs, the button is disabled and carries the in-progress text.
            Assert.True(SyncAll(tab).HasAttribute("disabled"));
            Assert.Contains(LocalResources.sSyncInProgress, SyncAll(tab).TextContent);
        }, Wait);
        tab.WaitForAssertion(() =>
        {
            Assert.False(SyncAll(tab).HasAttribute("disabled"));
            Assert.All(tab.FindAll("tbody tr[data-id]"), r => Assert.Contains(LocalResources.sSuccess, r.TextContent));
        }, Wait);
        // Every type except Initial must have ended after the click; the message names the type
        // that did not run.
        Assert.All(Enum.GetValues<SyncType>().Where(t => t != SyncType.Initial), t => Assert.True(EndOf(t) > before, $"{t} ran"));
        Assert.Equal(initial, EndOf(SyncType.Initial));
    }

    /// <summary>
    /// One case for each type expected to have a sync of its own.
    /// </summary>
    [Theory]
    [InlineData(SyncType.TaxDocuments)]
    [InlineData(SyncType.Debts)]
    [InlineData(SyncType.Ebills)]
    [InlineData(SyncType.Payroll)]
    [InlineData(SyncType.AadeInfo)]
    public void A_row_s_sync_runs_that_sync_alone(SyncType type)
    {
        var tab = OpenSync();
        var before = DateTimeOffset.Now;
        // Snapshot of every other type's end date; equality afterwards shows that only this type
        // ran.
        var others = Enum.GetValues<SyncType>().Where(t => t != type).ToDictionary(t => t, EndOf);

        RowAction(tab, type.ToString(), "sync");

        // The row passes through pending before reaching success, so a result left over from
        // before can't satisfy the check.
        tab.WaitForAssertion(() => Assert.Equal(LocalResources.sPendingSync, Row(tab, type)[3]), Wait);
        tab.WaitForAssertion(() => Assert.Equal(LocalResources.sSuccess, Row(tab, type)[3]), Wait);
        Assert.True(EndOf(type) > before);
        Assert.Equal(others, Enum.GetValues<SyncType>().Where(t => t != type).ToDictionary(t => t, EndOf));
        Assert.False(SyncAll(tab).HasAttribute("disabled"));
    }

    [Fact]
    public async Task A_row_s_sync_of_a_type_without_its_own_sync_starts_nothing()
    {
        var tab = OpenSync();
        var ends = Enum.GetValues<SyncType>().ToDictionary(t => t, EndOf);

        // Employees has no sync of its own, so its row's sync action should do nothing beyond
        // closing the menu.
        RowAction(tab, nameof(SyncType.Employees), "sync");

        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".menu.show")), Wait);
        Assert.Equal(LocalResources.sSuccess, Row(tab, SyncType.Employees)[3]);
        // Longer than a queued sync waits before it starts.
        await Task.Delay(1500);
        // No end date moved, Employees' own included.
        Assert.Equal(ends, Enum.GetValues<SyncType>().ToDictionary(t => t, EndOf));
    }

    [Fact]
    public void The_log_of_a_sync_shows_its_messages_with_their_results()
    {
        // Read from Store sorted by date, which is the order the dialog must list the messages in.
        var log = Store.Read(d => d.SyncLog(ActiveTaxpayer, SyncType.TaxDocuments).ActionLogger!.Values.OrderBy(m => m.Date).ToList());
        var tab = OpenSync();

        RowAction(tab, nameof(SyncType.TaxDocuments), "logger");

        tab.WaitForAssertion(() =>
        {
            Assert.Equal(LocalResources.sSyncHistory, Dialog(tab).QuerySelector(".modal-title")!.TextContent);
            var rows = Dialog(tab).QuerySelectorAll("tbody tr").Select(r => r.QuerySelectorAll("td").Select(td => td.TextContent.Trim()).ToArray()).ToList();
            Assert.Equal(log.Select(m => m.Message), rows.Select(r => r[1]));
            // Critical maps to fail, Warning to partial success, and every other action type to
            // success.
            Assert.Equal(log.Select(m => m.ActionType == ActionType.Critical ? LocalResources.sFail : m.ActionType == ActionType.Warning ? LocalResources.sPartialSuccess : LocalResources.sSuccess), rows.Select(r => r[0]));
        }, Wait);
        // No toast appears within 300 ms of the log opening.
        Alerts.WaitForAssertion(() => Assert.Empty(Alerts.FindAll(".toast")), TimeSpan.FromMilliseconds(300));

        Click(tab, ".modal.show .modal-footer button", Common.Localization.GlobalResources.sClose);
        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".modal.show")), Wait);
    }
}
