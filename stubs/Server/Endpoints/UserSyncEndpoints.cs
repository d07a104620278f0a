// Stand-in for the backend's synchronization endpoints of the account page's sync table: sync everything, or one kind of
// data. Each answers at once and queues its run: a run waits its turn (setting Sync:QueueDelayMs, 1 s when not set)
// before it starts, as the backend's job queue does, so the client has marked its rows pending by the run's first event.
using System.Security.Claims;
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.TaxPayer;
using QuateNor.Server.Services;
using QuateNor.Server.Store;

namespace QuateNor.Server.Endpoints;

public static class UserSyncEndpoints
{
    public static void MapUserSyncEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // Every sync the taxpayer's log lists (account/DataSyncLog), one after another.
        api.MapPost("/synchronization/sync-all", (ClaimsPrincipal user, DataStore store, SyncRunner runner, IConfiguration config) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var types = store.Read(d => d.DataSyncLogs.Where(l => l.TaxpayerId == taxpayerId && AccountEndpoints.Listed(l.SyncType))
                .Select(l => l.SyncType).Distinct().OrderBy(t => t).ToArray());
            return Queue(runner, config, taxpayerId, types);
        });

        MapSingle(api, "/synchronization/sync-tax-docs", SyncType.TaxDocuments);
        MapSingle(api, "/synchronization/sync-debts", SyncType.Debts);
        MapSingle(api, "/synchronization/sync-ebills", SyncType.Ebills);
        MapSingle(api, "/synchronization/sync-payroll", SyncType.Payroll);
        MapSingle(api, "/synchronization/sync-aade-info", SyncType.AadeInfo);
    }

    private static void MapSingle(IEndpointRouteBuilder api, string route, SyncType type) =>
        api.MapPost(route, (ClaimsPrincipal user, SyncRunner runner, IConfiguration config) => Queue(runner, config, user.Claims.GetTaxpayerGuidId(), type));

    private static IResult Queue(SyncRunner runner, IConfiguration config, Guid taxpayerId, params SyncType[] types)
    {
        var wait = config.GetValue("Sync:QueueDelayMs", 1000);
        _ = Task.Run(async () =>
        {
            await Task.Delay(wait);
            await runner.Start(taxpayerId, types.Select(t => new SyncStep(t)).ToArray());
        });
        return Results.Ok();
    }
}
