// Stand-in for the backend's sync jobs that read the outside services (offices, suppliers, ledgers): each step runs in the
// background, stamps the taxpayer's DataSyncLog row and reports SyncStarted / SyncUpdated / SyncCompleted to the tenant's group.
using System.Collections.Concurrent;
using Common.Libs.Models;
using Common.Shared.AccServices.Entities;
using Common.Shared.AccServices.Enums.TaxPayer;
using Microsoft.Extensions.Options;
using QuateNor.Server.Hubs;
using QuateNor.Server.Store;

namespace QuateNor.Server.Services;

public class SyncOptions
{
    /// <summary>The pause between the events of a step, in milliseconds.</summary>
    public int DelayMs { get; set; } = 300;
    /// <summary>What Synchronization/sync-auto runs when due.</summary>
    public SyncType[] AutoTypes { get; set; } = [];
    /// <summary>An auto sync is due when its last run ended longer ago than this, or never ran.</summary>
    public int AutoAfterMinutes { get; set; } = 60;
}

/// <summary>One sync of a run: its type and the work that changes the store (none: the row is stamped only).</summary>
public record SyncStep(SyncType Type, Func<SyncContext, Task>? Work = null);

/// <summary>What a step's work gets: the ids, the store, and a way to log progress.</summary>
public class SyncContext(SyncRunner runner, DataStore store, Guid taxpayerId, Guid tenantId, Guid syncId, SyncType type)
{
    public Guid TaxpayerId => taxpayerId;
    public Guid TenantId => tenantId;
    public Guid SyncId => syncId;
    public SyncType Type => type;
    public DataStore Store => store;

    /// <summary>Logs a message on the row (Warning and Critical count as warnings and errors), raises SyncUpdated, then waits the delay.</summary>
    public Task Report(string message, ActionType actionType = ActionType.Success) => runner.Report(this, message, actionType);
}

public class SyncRunner(DataStore store, TenantEvents events, IOptions<SyncOptions> options, ILogger<SyncRunner> log)
{
    private readonly ConcurrentDictionary<(Guid, SyncType), bool> _running = new();

    private int Delay => options.Value.DelayMs;

    /// <summary>Runs the steps one after another in the background and returns at once; the task ends with the last step.
    /// A step whose type is already running for the taxpayer is skipped.</summary>
    public Task Start(Guid taxpayerId, params SyncStep[] steps) => Task.Run(async () =>
    {
        foreach (var step in steps)
            await RunStep(taxpayerId, step);
    });

    /// <summary>The types of options' AutoTypes that are due for the taxpayer (none unless activated and initialized).</summary>
    public SyncType[] DueAutoTypes(Guid taxpayerId) => store.Read(d =>
    {
        var taxpayer = d.Taxpayer(taxpayerId);
        if (!taxpayer.Activated || !taxpayer.Initialized)
            return [];
        var before = DateTimeOffset.Now.AddMinutes(-options.Value.AutoAfterMinutes);
        return options.Value.AutoTypes.Where(t => d.SyncLog(taxpayerId, t) is { IsCompleted: true } row && (row.EndDate is null || row.EndDate < before)).ToArray();
    });

    private async Task RunStep(Guid taxpayerId, SyncStep step)
    {
        if (!_running.TryAdd((taxpayerId, step.Type), true))
        {
            log.LogInformation("Sync {Type} of {Taxpayer} is already running", step.Type, taxpayerId);
            return;
        }
        try
        {
            var syncId = Guid.NewGuid();
            var (tenantId, started) = store.Write(d =>
            {
                var row = d.SyncLog(taxpayerId, step.Type);
                row.StartDate = DateTimeOffset.Now;
                row.EndDate = null;
                row.IsCompleted = row.IsFaulted = row.IsCompletedSuccesfully = false;
                row.ActionLogger = new ActionLogger();
                row.ActionLogger.Log(ActionType.Success, $"{step.Type} started.");
                return (d.Taxpayer(taxpayerId).TenantId, DataStore.Copy(row));
            });
            log.LogInformation("Sync {Type} of {Taxpayer} started", step.Type, taxpayerId);
            await events.SyncStarted(tenantId, syncId, started);
            await Task.Delay(Delay);

            var context = new SyncContext(this, store, taxpayerId, tenantId, syncId, step.Type);
            Exception? fault = null;
            try
            {
                if (step.Work is null)
                    await context.Report($"{step.Type} read for TIN {store.Read(d => d.Taxpayer(taxpayerId).TIN)}: nothing new.");
                else
                    await step.Work(context);
            }
            catch (Exception ex)
            {
                fault = ex;
            }

            var completed = store.Write(d =>
            {
                var row = d.SyncLog(taxpayerId, step.Type);
                row.ActionLogger ??= new ActionLogger();
                if (fault is not null)
                    row.ActionLogger.Log(ActionType.Critical, fault.Message);
                row.EndDate = DateTimeOffset.Now;
                row.IsCompleted = true;
                row.IsFaulted = fault is not null;
                row.IsCompletedSuccesfully = fault is null && !row.ActionLogger.HasErrors();
                return DataStore.Copy(row);
            });
            log.LogInformation("Sync {Type} of {Taxpayer} completed, successfully: {Success}", step.Type, taxpayerId, completed.IsCompletedSuccesfully);
            await events.SyncCompleted(tenantId, syncId, completed);
        }
        catch (Exception ex)
        {
            log.LogError(ex, "Sync {Type} of {Taxpayer} broke", step.Type, taxpayerId);
        }
        finally
        {
            _running.TryRemove((taxpayerId, step.Type), out _);
        }
    }

    internal async Task Report(SyncContext context, string message, ActionType actionType)
    {
        var updated = store.Write(d =>
        {
            var row = d.SyncLog(context.TaxpayerId, context.Type);
            (row.ActionLogger ??= new ActionLogger()).Log(actionType, message);
            return DataStore.Copy(row);
        });
        await events.SyncUpdated(context.TenantId, context.SyncId, updated);
        await Task.Delay(Delay);
    }
}
